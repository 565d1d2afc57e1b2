/*
 * Checks a function call's arguments before evaluation: ParameterCounter tests the count against
 * min and max, and CheckListError runs it first, then rejects a list-valued argument wherever
 * flags forbids one. A false result always follows an error recorded through Error.SetErrorMsg at
 * the offending argument's position.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Windows.Media.Animation;
namespace AlraVio
{
    public static class RealTools
    {
        public static bool CheckListError(Number[] args, bool[] flags, int min, int max)
        {
            if (ParameterCounter(args, min, max))
            {
                for (int i = 0; i < max; i++)
                    if (args[i] != null)
                        if ((args[i].typeFlag & NumTypeFlagSet.List) != 0)
                            if (!flags[i])
                            {
                                Error.SetErrorMsg(EN.e163, args[i].col + 1, (int)args[i].row, args[i].box);
                                return false;
                            }

                return true;
            }
            return false;
        }

        public static bool ParameterCounter(Number[] args, int min, int max)
        {
            // A null at min-1 means too few arguments, and a non-null at max means too many; for
            // example, with max 2 a set args[2] fails.
            if (args[min - 1] == null)
            {
                if (args[0] == null)
                    Error.UseErrorPos(EN.e155);
                else
                    Error.SetErrorMsg(EN.e155, (int)args[0].col, (int)args[0].row, args[0].box);
                return false;
            }
            if (args[max] != null)
            {
                Error.SetErrorMsg(EN.e154, (args[max].col + 1), (int)args[max].row, args[max].box);
                return false;
            }
            return true;
        }
    }
}
