/*
 * Performs decimal arithmetic on Number values whose mantissa big and power-of-ten exponent
 * together stand for big × 10^exponent. Operations write their result into a caller-supplied
 * Number v instead of returning one. Addition and subtraction align both operands to the smaller
 * exponent without losing digits. Multiplication and division keep mantissas near maxDigits
 * significant digits through the string-based rounding in BigRound and RoundToLimit. Integer-only
 * operations first cut their operands to integers with BigTrunc, while BigPower's fallback branch
 * and BigRoot work in double and store into v.val.
 */
using System;
using System.Numerics;
using System.Windows;

namespace AlraVio
{
    public static class BigNumber
    {
        /// <summary>
        /// Each getter builds a new Number, so callers may change the result freely; 28 digits at
        /// exponent −27 leave one digit before the decimal point.
        /// </summary>
        public static Number e
        {
            get
            {
                Number ret = new Number();
                ret.big = BigInteger.Parse("2718281828459045235360287471");
                ret.exponent = -27;
                return ret;
            }
        }
        public static Number PI
        {
            get
            {
                Number ret = new Number();
                ret.big = BigInteger.Parse("3141592653589793238462643383");
                ret.exponent = -27;
                return ret;
            }
        }

        public static Number c
        {
            get
            {
                Number ret = new Number();
                ret.big = BigInteger.Parse("299792458");
                ret.exponent = 0;
                return ret;
            }
        }
        /// <summary>
        /// Rounds a digit string to its first roundPos digits, deciding on the digit at index
        /// roundPos. Carries move left, each 9 they reach becomes 0, and the deciding digit is
        /// dropped at the end. Example: "1996" with roundPos 3 gives "2006", then "200". A carry
        /// out of the first digit sets overflow and prepends "1", so "999" with roundPos 2 becomes
        /// "100" and callers add one to the exponent. Strings no longer than roundPos come back
        /// unchanged.
        /// </summary>
        public static string BigRound(string str, int roundPos, out bool overflow)
        {
            string ret = "";
            overflow = false;
            if (str.Length > roundPos)
            {
                char[] dg = null;
                if (roundPos >= -1)	// round up -1(much roundPos) .. charPos=-1
                {
                    dg = str.ToCharArray(0, roundPos + 1);
                }
                else
                {
                    return "";
                }

                int i;
                for (i = roundPos; i > 0; i--)
                {
                    if (dg[i] >= '5' || overflow)
                    {
                        if (dg[i - 1] == '9')
                        {
                            dg[i - 1] = '0';
                            overflow = true;
                            continue;
                        }
                        else
                        {
                            dg[i - 1]++;
                            overflow = false;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                foreach (char c in dg)
                {
                    ret += c;
                }
                ret = ret.Substring(0, ret.Length - 1);
                if (overflow) ret = "1" + ret;
            }
            else
            {
                ret = str;
            }
            return ret;
        }
        /// <summary>
        /// Returns 10^|n| and flags a negative n through sign, e.g. −3 gives 1000 with sign true.
        /// </summary>
        public static BigInteger GetExMultiplicator(int n, out bool sign)
        {
            BigInteger exMul = BigInteger.Pow(10, Math.Abs(n));
            sign = (n < 0);
            return exMul;
        }

        /// <summary>
        /// 無理やりな切り捨て
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static int RoundToLimit(ref Number v)
        {
            bool overF;

            // Counts digits through the mantissa's text. Past maxDigits, it rounds to maxDigits
            // digits and raises the exponent by the number of digits dropped, plus one on a carry:
            // with maxDigits 128, 130 digits at exponent 0 become 128 digits at exponent 2.
            // BigSlash uses the returned text length as the divisor's digit count.
            string big = v.big.ToString();
            if (big.Length > maxDigits)
            {
                string bs = BigRound(big, maxDigits, out overF);
                int ex = v.exponent + (big.Length - bs.Length);
                if (overF) ex++;

                v.big = BigInteger.Parse(bs);
                v.exponent = ex;
                return bs.Length;

            }
            return big.Length;
        }

        public static string BigRound(string str, int roundPos)
        {
            bool overf;
            return BigRound(str, roundPos, out overf);
        }
        /// <summary>
        /// Goes through the value's text form, so it shares StringToInfinity's parsing and error
        /// reporting.
        /// </summary>
        public static Number DecimalToInfinity(decimal v)
        {
            return StringToInfinity(v.ToString());
        }
        public static Number DoubleToInfinity(double v)
        {
            return StringToInfinity(v.ToString());
        }
        /// <summary>
        /// Splits off the E part, removes the decimal point, and sets exponent to that power minus
        /// the number of digits after the point. Example: "1.25E3" gives 125 at exponent 1 − 3 + 3
        /// = 1, i.e. 1250. A leading minus sign counts in both lengths and cancels out.
        /// </summary>
        public static Number StringToInfinity(string vs)
        {
            Number ret = new Number();
            try
            {
                string[] items = vs.Split('E');
                string[] items2 = items[0].Split('.');
                string number = items2[0];
                string mantissa = items[0];

                int e = 0;
                if (items.Length > 1)
                {
                    e = Convert.ToInt32(items[1]);
                }

                items = mantissa.Split('.');
                if (items.Length > 1)
                {
                    mantissa = items[0] + items[1];
                }
                else
                {
                    mantissa = items[0];
                }
                ret.big = BigInteger.Parse(mantissa);
                ret.exponent = number.Length - mantissa.Length;
                ret.exponent += e;
            }
            catch (Exception e)
            {
                // On failure the message goes to Error.UseErrorTextPos, and ret is returned with
                // whatever fields were set before the exception.
                Error.UseErrorTextPos(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Drops trailing digits by truncating division until the mantissa fits in decimal, raising
        /// the exponent each time. It then divides by 10 once per negative exponent step, e.g. 125
        /// at exponent −2 becomes 1.25.
        /// </summary>
        public static decimal InfinityToDecimal(Number n)
        {
            BigInteger m = n.big;
            int ex = n.exponent;
            while (BigInteger.Abs(m) > new BigInteger(decimal.MaxValue)) { m /= 10; ex++; }
            decimal ret = (decimal)m;
            for (; ex < 0; ex++) ret /= 10;
            ret *= (decimal)Math.Pow(10, ex);
            return ret;
        }

        public static double InfinityToDouble(Number n)
        {
            double ret = (double)n.big;
            ret *= Math.Pow(10, n.exponent);
            return ret;
        }

        /// <summary>
        /// Scales the mantissa that has the larger exponent by 10^difference so both share the
        /// smaller exponent; GetExMultiplicator ignores the negative sign of e. Example: 1.5 (15,
        /// −1) plus 2 (2, 0) gives 15 + 20 = 35 at exponent −1. The sum is not rounded.
        /// </summary>
        public static void BigAdd(Number v, Number a, Number b)
        {
            if (a.exponent < b.exponent) 
            {
                int e = a.exponent - b.exponent;
                Number bb = new Number(); 
                bool sign; bb.big = BigNumber.GetExMultiplicator(e, out sign) * b.big;
                v.big = a.big + bb.big;
                v.exponent = a.exponent;
            } 
            else if (b.exponent < a.exponent) 
            {
                int e = b.exponent - a.exponent;
                Number aa = new Number();
                bool sign; aa.big = BigNumber.GetExMultiplicator(e, out sign) * a.big;
                v.big = b.big + aa.big;
                v.exponent = b.exponent;
            } 
            else 
            {
                v.big = a.big + b.big;
                v.exponent = b.exponent;
            }
        }

        /// <summary>
        /// Aligns like BigAdd; in the second branch the scaled a stays on the left, so the result
        /// is still a − b.
        /// </summary>
        public static void BigSub(Number v, Number a, Number b)
        {
            if (a.exponent < b.exponent)
            {
                int e = a.exponent - b.exponent;
                Number bb = new Number();
                bool sign; bb.big = BigNumber.GetExMultiplicator(e, out sign) * b.big;
                v.big = a.big - bb.big;
                v.exponent = a.exponent;
            }
            else if (b.exponent < a.exponent)
            {
                int e = b.exponent - a.exponent;
                Number aa = new Number();
                bool sign; aa.big = BigNumber.GetExMultiplicator(e, out sign) * a.big;
                v.big = aa.big - b.big;
                v.exponent = b.exponent;
            }
            else
            {
                v.big = a.big - b.big;
                v.exponent = b.exponent;
            }
        }

        /// <summary>
        /// Multiplying mantissas can double the digit count, so the product is rounded back to
        /// maxDigits digits.
        /// </summary>
        public static void BigMul(Number v, Number a, Number b)
        {
            v.big = a.big * b.big;
            v.exponent = a.exponent + b.exponent;
            BigNumber.RoundToLimit(ref v);
        }

        /// <summary>
        /// Rounds the divisor to maxDigits digits, then scales the dividend by 10^(divisor digits +
        /// maxDigits) so the truncating integer division keeps at least maxDigits digits; the
        /// exponent removes that scale again. Example: 1 ÷ 3 with maxDigits 128 gives 129 threes at
        /// exponent −129.
        /// </summary>
        public static void BigSlash(Number v, Number a, Number b)
        {
            Number ww = new Number();
            int bdig = BigNumber.RoundToLimit(ref b);

            BigInteger big = BigInteger.Pow(10, bdig + maxDigits);

            ww.big = a.big * big;
            v.big = ww.big / b.big;
            v.exponent = a.exponent - b.exponent - bdig - BigNumber.maxDigits;
        }

        /// <summary>
        /// Operands are cut toward zero to integers first, so 7.9 div 2 is computed as 7 div 2 = 3.
        /// </summary>
        public static void BigDivRem(Number v, Number a, Number b)
        {
            BigInteger a_num = new BigInteger();
            BigInteger b_num = new BigInteger();

            a_num = BigTrunc(a.big, a.exponent);
            b_num = BigTrunc(b.big, b.exponent);

            BigInteger remainder;
            v.big = BigInteger.DivRem(a_num, b_num, out remainder);
            v.exponent = 0;
        }

        /// <summary>
        /// Keeps the remainder, which BigInteger.DivRem gives the dividend's sign: −7 mod 2 is −1.
        /// </summary>
        public static void BigMod(Number v, Number a, Number b)
        {
            BigInteger a_num = new BigInteger();
            BigInteger b_num = new BigInteger();

            a_num = BigTrunc(a.big, a.exponent);
            b_num = BigTrunc(b.big, b.exponent);

            BigInteger remainder;
            BigInteger.DivRem(a_num, b_num, out remainder);
            v.big = remainder;
            v.exponent = 0;
        }

        /// <summary>
        /// When b.val equals b.nat, the mantissa is raised exactly and the exponent multiplied,
        /// e.g. 1.5 squared gives 225 at exponent −2, with no rounding to maxDigits; a negative
        /// b.nat then takes the reciprocal through BigSlash. Otherwise v.val gets 10^(log10 a ×
        /// b.val), computed in double.
        /// </summary>
        public static void BigPower(Number v, Number a, Number b)
        {
            if (b.val == b.nat)
            {
                bool sign = false;
                if (b.nat < 0) sign = true;
                v.big = BigInteger.Pow(a.big, Math.Abs((int)b.nat));
                v.exponent = a.exponent * Math.Abs((int)b.nat);
                if (sign)
                {
                    BigNumber.BigSlash(v, new Number(1d), new Number(v));
                }
            }
            else
            {
                double az = (BigInteger.Log10(a.big) + a.exponent) * b.val;
                v.val = Math.Pow(10, az);
            }
        }

        /// <summary>
        /// 符号付整数の扱い
        /// </summary>
        /// <remarks>
        /// BBand	0x6F 0x6B	拡張演算(AND)
        /// BBor	0x6F 0x6C	拡張演算(OR)
        /// BBxor	0x6F 0x6D	拡張演算(XOR)
        /// BBlshift	0x6F 0x71	拡張演算(左シフト)
        /// BBrshift	0x6F 0x72	拡張演算(右シフト)
        /// BBinclude	0x6F 0x73	拡張演算(横一列に指定のビットが1の2進数  指定が5なら11111の2進数)
        /// BBexclude	0x6F 0x74	拡張演算(横一列に指定のビット0以外の2進数  指定が5なら11110の2進数)
        /// BBnot	0x6F 0x78	拡張演算(NOT　反転。違うなら1。同じなら0)
        /// </remarks>
        public static void BigBitAnd(Number v, Number a, Number b)
        {
            BigInteger a_num = new BigInteger();
            BigInteger b_num = new BigInteger();
            a_num = BigTrunc(a.big, a.exponent);
            b_num = BigTrunc(b.big, b.exponent);
            // BigInteger bitwise operators treat negative values as two's complement.
            v.big = a_num & b_num;
            v.exponent = 0;
        }
        public static void BigBitOr(Number v, Number a, Number b)
        {
            BigInteger a_num = new BigInteger();
            BigInteger b_num = new BigInteger();
            a_num = BigTrunc(a.big, a.exponent);
            b_num = BigTrunc(b.big, b.exponent);
            v.big = a_num | b_num;
            v.exponent = 0;
        }
        public static void BigBitXOr(Number v, Number a, Number b)
        {
            BigInteger a_num = new BigInteger();
            BigInteger b_num = new BigInteger();
            a_num = BigTrunc(a.big, a.exponent);
            b_num = BigTrunc(b.big, b.exponent);
            v.big = a_num ^ b_num;
            v.exponent = 0;
        }
        public static void BigShiftLeft(Number v, Number a, Number b)
        {
            BigInteger b_num = BigTrunc(b.big, b.exponent);
            BigInteger a_num = BigTrunc(a.big, a.exponent);
            v.big = a_num << (int)b_num;
        }
        public static void BigShiftRight(Number v, Number a, Number b)
        {
            BigInteger b_num = BigTrunc(b.big, b.exponent);
            BigInteger a_num = BigTrunc(a.big, a.exponent);
            v.big = a_num >> (int)b_num;
        }
        /// <summary>
        /// ORs in the single bit 1 &lt;&lt; (b.big − 1), so b.big 5 sets the bit worth 16.
        /// </summary>
        public static void BigInclude(Number v, Number a, Number b)
        {
            Number temp1 = new Number();
            Number temp2 = new Number();
            Number temp3 = new Number();
            temp3.big = b.big - 1;
            temp2.big = 1;
            BigNumber.BigShiftLeft(temp1, temp2, temp3);
            BigNumber.BigBitOr(v, a, temp1);
        }
        /// <summary>
        /// Clears bit b.big − 1: a one-bit mask is inverted by XOR with −1 and ANDed into a. temp2
        /// can serve as both input and output because each callee reads its operands before writing
        /// v.
        /// </summary>
        public static void BigExclude(Number v, Number a, Number b)
        {
            Number temp1 = new Number();
            Number temp2 = new Number();
            Number temp3 = new Number();
            temp3.big = -1;
            temp2.big = b.big - 1;
            temp1.big = 1;
            BigNumber.BigShiftLeft(temp2, temp1, temp2);
            BigNumber.BigBitXOr(temp2, temp2, temp3); // NOT(反転)
            BigNumber.BigBitAnd(v, a, temp2);
        }

        /// <summary>
        /// Truncates toward zero. If a negative input's truncation does not scale back to the
        /// mantissa, a fraction was dropped, so one is subtracted: −2.5 gives −2, then −20 ≠ −25,
        /// so the result is −3.
        /// </summary>
        public static void BigFloor(Number v, Number a)
        {
            v.big = BigTrunc(a.big, a.exponent);
            if (a.big.Sign < 0 && BigTrunc(v.big, -a.exponent) != a.big) v.big--;
        }
        /// <summary>
        /// Mirror of BigFloor for positive inputs: 2.5 gives 2, then 20 ≠ 25, so the result is 3.
        /// </summary>
        public static void BigCeil(Number v, Number a)
        {
            v.big = BigTrunc(a.big, a.exponent);
            if (a.big.Sign > 0 && BigTrunc(v.big, -a.exponent) != a.big) v.big++;
        }
        /// <summary>
        /// Raises e's mantissa to (int)a.nat and multiplies its exponent, then rounds the way
        /// RoundToLimit does; a.nat 2 gives 55 digits at exponent −54, which is under the limit.
        /// </summary>
        public static void BigExp(Number v, Number a)
        {
            v.big = BigInteger.Pow(e.big, (int)a.nat);
            v.exponent = e.exponent * (int)a.nat;

            // 無理やりな切り捨て
            bool overf;

            string big = v.big.ToString();
            int bdig = big.Length;
            if (bdig > maxDigits)
            {
                string bs = BigRound(big, maxDigits, out overf);
                int ex = v.exponent + (bdig - bs.Length);
                if (overf) ex++;

                v.big = BigInteger.Parse(bs);
                v.exponent = ex;
            }
        }

        /// <summary>
        /// Multiplies by 10^ex for a positive ex and divides for a negative one, truncating toward
        /// zero: 79 at −1 gives 7, and −79 gives −7.
        /// </summary>
        public static BigInteger BigTrunc(BigInteger n, int ex)
        {
            BigInteger ret = new BigInteger();
            if (ex != 0)
            {
                bool sign = false;
                BigInteger exMul = GetExMultiplicator(ex, out sign);
                if (sign)
                {
                    ret = n / exMul;
                }
                else
                {
                    ret = n * exMul;
                }
            }
            else
            {
                ret = n;
            }
            return ret;
        }

        /// <summary>
        /// The integer part is cut toward zero, so the fraction keeps a's sign: −2.5 gives −0.5.
        /// </summary>
        public static void BigFrac(Number v, Number a)
        {
            Number a_num = new Number();
            a_num.big = BigTrunc(a.big, a.exponent);
            BigNumber.BigSub(v, a, a_num);
        }
        /// <summary>
        /// XOR with −1 flips every bit, which gives −a − 1 in two's complement: 5 becomes −6.
        /// </summary>
        public static void BigBitNot(Number v, Number a)
        {
            Number minus1 = new Number();
            minus1.big = -1;
            BigNumber.BigBitXOr(v, a, minus1);
        }

        /// <summary>
        /// Negative input is reported through Error.UseErrorPos and v.nat is zeroed. Otherwise an
        /// odd exponent is made even by moving a factor of 10 into the mantissa, so az / 2 is
        /// exact. The root is then exp(ln / 2) in double: 0.004 (4, −3) becomes 40 at −4, with root
        /// 6.32… × 10^−2.
        /// </summary>
        public static void BigRoot(Number v, Number a)
        {
            if (a.big.Sign == -1)
            {
                Error.UseErrorPos(EN.e114);
                v.nat = 0;
            }
            else
            {
                BigInteger temp = new BigInteger();
                int az = a.exponent;

                if ((a.exponent & 1) != 0)
                {
                    temp = a.big * 10;
                    az--;
                }
                else
                {
                    temp = a.big;
                }

                double exponent = BigInteger.Log(temp) / 2;
                v.val = Math.Exp(exponent);
                v.val *= Math.Pow(10, az / 2);
            }
        }

        /// <summary>
        /// Rounds to an integer, with halves going away from zero. The magnitude's digits are
        /// left-padded to at least one integer digit, and BigRound keeps str.Length + exponent
        /// digits while deciding on the first fractional one: 2.5 rounds "25" to 3, and 0.7 pads to
        /// "07" and rounds to 1. The sign is restored afterwards.
        /// </summary>
        public static void BigRound(Number v, Number a)
        {
            if (a.exponent < 0)
            {
                BigInteger big = a.big;
                string str = BigInteger.Abs(big).ToString().PadLeft(1 - a.exponent, '0');

                string bs = BigRound(str, (str.Length + a.exponent));
                v.big = BigInteger.Parse(bs);
                if (big.Sign < 0) v.big = -v.big;
            }
            else if (a.exponent == 0)
            {
                v.big = a.big;
                v.exponent = 0;
            }
            else
            {
                v.big = BigTrunc(a.big, a.exponent);
                v.exponent = 0;
            }
        }

        /// <summary>
        /// 四捨五入ができる桁数
        /// </summary>
        public static int maxDigits = 128;
    }
}
