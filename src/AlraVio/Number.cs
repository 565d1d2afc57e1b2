/*
 * A calculator value type: typeFlag selects which stored form is live (double, decimal, long,
 * BigInteger mantissa with a decimal exponent, Complex, string, fraction or a list of Numbers),
 * and the val, dec, nat, big, complex and text properties convert from that form. The global
 * Mode.mathMode picks the form that arithmetic results take. Binary arithmetic copies any operand
 * that is this, lets Field handle list operands, tries fractions where enabled, propagates
 * Endless, then computes per mode. Most failures are reported through the global Error object
 * instead of being thrown. List statistics, matrix, date, finance and geometry helpers are built
 * on these operations.
 */
#pragma warning disable CS0162 // Unreachable code detected
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Microsoft.VisualBasic;
using AlraVio;

namespace AlraVio
{
	/// <summary>
	/// Each property setter calls Clear before it writes its own field and replaces typeFlag, so
	/// after a setter one stored form is live. OverRead and SetIndex are the exceptions: they add a
	/// flag without clearing, so several forms can be present at once.
	/// </summary>
	public class Number
	{
		/// <summary>
		/// Backing store for Decimal values. The getters read it only while typeFlag contains
		/// Decimal.
		/// </summary>
		protected decimal dc;
		private double real;
		/// <summary>
		/// Shared long store that holds Long and Index values and also serves as the fraction
		/// numerator through the numerator property. Writing one of these therefore overwrites the
		/// others.
		/// </summary>
		protected long lg;
		/// <summary>
		/// Integer mantissa of a BigNum value, whose value is _infinity · 10^exponent. ReadBigNum
		/// turns "123.45" into mantissa 12345 with exponent -2.
		/// </summary>
		protected BigInteger _infinity;
		protected Complex _complex;
		/// <summary>
		/// Fraction denominator paired with numerator. Clear does not reset it, so it only has
		/// meaning while typeFlag contains Fraction.
		/// </summary>
		public long denominator;
		private string _text;
		/// <summary>
		/// Power-of-ten scale for the BigNum mantissa. Clear resets it to 0, and so does every
		/// setter, while the big getter overwrites it when it converts a value that is not BigNum.
		/// </summary>
		public int exponent;
		/// <summary>
		/// Bit set that selects the live form. Each getter tests the bits in its own fixed order,
		/// so with several bits set the first one tested wins: val prefers Real, dec prefers
		/// Decimal, nat prefers Long or Index.
		/// </summary>
		public NumTypeFlagSet typeFlag;
		public RoundMode roundMode;
		/// <summary>
		/// Elements of a list value. Nested lists form matrices, and most list code takes the shape
		/// of list[0] as the shape of every row.
		/// </summary>
		public Number[] list;
		/// <summary>
		/// Option bits. Clear resets them; the Read methods test nfTrace here before passing the
		/// value to the debug trace.
		/// </summary>
		public NumberOptionsFlagSet options;
		public int watch;

		/// <summary>
		/// Computes n[0]·n[1]+n[2] in Decimal or Double mode and stores it through Read, which
		/// converts the result back to the current mode's form. The count limits 3 and 3 passed to
		/// RealTools.CheckListError demand exactly three arguments. In BigNum mode neither branch
		/// runs, yet true is returned and this keeps its previous value. Example: 2, 3 and 4 give
		/// 10.
		/// </summary>
		public bool DuoTest(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 3))
			{
				if (Mode.mathMode == MathAccuracyMode.Decimal)
				{
					decimal d = n[0].dec * n[1].dec + n[2].dec;
					this.Read(d);
				}
				else if (Mode.mathMode == MathAccuracyMode.Double)
				{
					double d = n[0].val * n[1].val + n[2].val;
					this.Read(d);
				}
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Raises basis to the integer part of exponent by repeated multiplication, starting from
		/// basis itself, so any exponent below 2 returns basis unchanged and a fractional part is
		/// dropped. Example: basis 1.05 with exponent 3.7 runs i=2 and i=3 and gives 1.05³ =
		/// 1.157625.
		/// </summary>
		public double FinancePower(double basis, double exponent)
		{
			double result = basis;
			for (int i = 2; i <= (int)exponent; i++)
				result *= basis;
			return result;
		}

		/// <summary>
		/// Decimal twin of the double overload, keeping decimal precision. The (int) cast truncates
		/// the exponent in the same way, and a product beyond decimal's range throws
		/// OverflowException.
		/// </summary>
		public decimal FinancePower(decimal basis, decimal exponent)
		{
			decimal result = basis;
			for (int i = 2; i <= (int)exponent; i++)
				result *= basis;
			return result;
		}

		/// <summary>
		/// Double-declining-balance depreciation through Microsoft.VisualBasic.Financial.DDB. The
		/// count limits 4 and 5 allow an optional fifth argument, and when n[4] is null the factor
		/// stays 2. Inputs are read through val, so they are doubles in every math mode, and Read
		/// converts the result back to the mode's form.
		/// </summary>
		public bool FinanceDDB(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 4, 5))
			{
				double cost = n[0].val;
				double salvage = n[1].val;
				double life = n[2].val;
				double period = n[3].val;
				double factor = 2;
				if (n[4] != null)
					factor = n[4].val;
				this.Read(Financial.DDB(cost, salvage, life, period, factor));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Future value through Financial.FV from rate, number of periods and payment, followed by
		/// an optional present value (default 0) and an optional due flag. Only a due flag of
		/// exactly 1 selects payment at the beginning of each period; any other value keeps
		/// EndOfPeriod.
		/// </summary>
		public bool FinanceFV(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 5))
			{
				double rate = n[0].val;
				double nPer = n[1].val;
				double pmt = n[2].val;
				double pv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[3] != null)
					pv = n[3].val;
				if (n[4] != null && n[4].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.FV(rate, nPer, pmt, pv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Interest part of payment number per, through Financial.IPmt. Here pv is required, while
		/// fv (default 0) and the due flag (1 means beginning of period) are optional, matching the
		/// count limits 4 and 6.
		/// </summary>
		public bool FinanceIPmt(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 4, 6))
			{
				double rate = n[0].val;
				double per = n[1].val;
				double nPer = n[2].val;
				double pv = n[3].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[4] != null)
					fv = n[4].val;
				if (n[5] != null && n[5].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.IPmt(rate, per, nPer, pv, fv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Internal rate of return over a cash-flow list. isList[0] marks the first argument as a
		/// list for CheckListError, matching the n[0].list read below, and its elements are copied
		/// in order into a double array. An optional second argument replaces the starting guess of
		/// 0.1.
		/// </summary>
		public bool FinanceIRR(Number[] n)
		{
			bool[] isList = new bool[10];
			isList[0] = true;
			if (RealTools.CheckListError(n, isList, 1, 2))
			{
				double[] values = new double[n[0].list.Length];
				for (int i = 0; i < n[0].list.Length; i++)
					values[i] = n[0].list[i].val;
				double guess = 0.1;
				if (n[1] != null)
					guess = n[1].val;
				this.Read(Financial.IRR(ref values, guess));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Modified internal rate of return. The first argument is the cash-flow list, followed by
		/// the finance rate and the reinvestment rate; the limits 3 and 3 require all three.
		/// </summary>
		public bool FinanceMIRR(Number[] n)
		{
			bool[] isList = new bool[10];
			isList[0] = true;
			if (RealTools.CheckListError(n, isList, 3, 3))
			{
				double[] values = new double[n[0].list.Length];
				double financeRate = n[1].val;
				double reinvestRate = n[2].val;
				for (int i = 0; i < n[0].list.Length; i++)
					values[i] = n[0].list[i].val;
				this.Read(Financial.MIRR(ref values, financeRate, reinvestRate));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Number of periods through Financial.NPer from rate, payment and present value, with an
		/// optional future value (default 0) and due flag (1 means beginning of period).
		/// </summary>
		public bool FinanceNPer(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 5))
			{
				double rate = n[0].val;
				double pmt = n[1].val;
				double pv = n[2].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[3] != null)
					fv = n[3].val;
				if (n[4] != null && n[4].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.NPer(rate, pmt, pv, fv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Net present value. isList[1] marks the second argument as the list. Only n[0] (the rate)
		/// and n[1] (the values) are read, although the count limits admit up to five arguments.
		/// </summary>
		public bool FinanceNPV(Number[] n)
		{
			bool[] isList = new bool[10];
			isList[1] = true;
			if (RealTools.CheckListError(n, isList, 3, 5))
			{
				double rate = n[0].val;
				double[] values = new double[n[1].list.Length];
				for (int i = 0; i < n[1].list.Length; i++)
					values[i] = n[1].list[i].val;
				this.Read(Financial.NPV(rate, ref values));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Payment per period through Financial.Pmt. The optional fv and due flag default as in
		/// FinanceFV.
		/// </summary>
		public bool FinancePmt(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 5))
			{
				double rate = n[0].val;
				double nPer = n[1].val;
				double pv = n[2].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[3] != null)
					fv = n[3].val;
				if (n[4] != null && n[4].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.Pmt(rate, nPer, pv, fv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Principal part of payment number per, through Financial.PPmt, with the same argument
		/// layout and defaults as FinanceIPmt.
		/// </summary>
		public bool FinancePPmt(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 4, 6))
			{
				double rate = n[0].val;
				double per = n[1].val;
				double nPer = n[2].val;
				double pv = n[3].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[4] != null)
					fv = n[4].val;
				if (n[5] != null && n[5].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.PPmt(rate, per, nPer, pv, fv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Present value through Financial.PV from rate, periods and payment, with an optional
		/// future value and due flag defaulted as in the other wrappers.
		/// </summary>
		public bool FinancePV(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 5))
			{
				double rate = n[0].val;
				double nPer = n[1].val;
				double pmt = n[2].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				if (n[3] != null)
					fv = n[3].val;
				if (n[4] != null && n[4].val == 1)
					due = DueDate.BegOfPeriod;
				this.Read(Financial.PV(rate, nPer, pmt, fv, due));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Interest rate per period through Financial.Rate, which iterates from guess. A sixth
		/// argument overrides the default guess of 0.1, and fv and the due flag default as in the
		/// other finance wrappers.
		/// </summary>
		public bool FinanceRate(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 6))
			{
				double nPer = n[0].val;
				double pmt = n[1].val;
				double pv = n[2].val;
				double fv = 0;
				DueDate due = DueDate.EndOfPeriod;
				double guess = 0.1;
				if (n[3] != null)
					fv = n[3].val;
				if (n[4] != null && n[4].val == 1)
					due = DueDate.BegOfPeriod;
				if (n[5] != null)
					guess = n[5].val;
				this.Read(Financial.Rate(nPer, pmt, pv, fv, due, guess));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Straight-line depreciation per period through Financial.SLN. All three arguments are
		/// required.
		/// </summary>
		public bool FinanceSLN(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 3, 3))
			{
				double cost = n[0].val;
				double salvage = n[1].val;
				double life = n[2].val;
				this.Read(Financial.SLN(cost, salvage, life));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Sum-of-years'-digits depreciation for one period through Financial.SYD. All four
		/// arguments are required.
		/// </summary>
		public bool FinanceSYD(Number[] n)
		{
			if (RealTools.CheckListError(n, new bool[10], 4, 4))
			{
				double cost = n[0].val;
				double salvage = n[1].val;
				double life = n[2].val;
				double period = n[3].val;
				this.Read(Financial.SYD(cost, salvage, life, period));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Binds the arguments of a solver call to the named quantities in nn, driven by the format
		/// string in args[0]. The text before '?' names the quantity to solve for, and the
		/// comma-separated names after it take args[1], args[2] and so on in order. Example:
		/// "area?a,b" with 3 and 4 marks area as asked, gives a the value 3 (argNum 1) and b the
		/// value 4 (argNum 2), then requires args[3] to be null. Any failure sets an error at
		/// args[0]'s position and returns false, possibly after earlier names were already bound.
		/// </summary>
		internal bool GetMfParms(Token[] args, ref List<NamedNumber> nn, ref NamedNumber ask)
		{
			string name = "";
			NamedNumber found;

			// The format must be a string token; anything else is rejected before parsing starts.
			if ((args[0].typeFlag & NumTypeFlagSet.tfString) == 0)
			{
				Error.SetErrorMsg(EN.e227, args[0].col, args[0].row, args[0].box);
				return false;
			}

			string format = args[0].text;
			int length = format.Length;
			// Without a '?' there is no quantity to solve for, so the call is rejected.
			int askPos = format.IndexOf("?");
			if (askPos < 0)
			{
				Error.SetErrorMsg(EN.e228, args[0].col, args[0].row, args[0].box);
				return false;
			}

			name = format.Substring(0, askPos);
			found = nn.Find(x => x.name.Equals(name));
			if (found == null)
			{
				Error.SetErrorText("Unknow argument <" + name + ">in format string", args[0].col, args[0].row, args[0].box);
				return false;
			}
			// An alias entry is redirected to the entry it stands for, so askThis and ask land on
			// the shared target.
			if (found.alias != null)
				found = found.alias;
			found.askThis = true;
			ask = found;

			int argIndex = 1;
			int pos = askPos;
			// Each pass starts one character after the previous separator, the '?' first and then
			// each ','. If a comma sits exactly at pos, end falls back to the string length and
			// the rest is taken as one name. Without a further comma the last name also runs to
			// the end.
			while (pos < length)
			{
				pos++;
				int comma = format.IndexOf(",", pos);
				int end = comma > pos ? comma : length;

				name = format.Substring(pos, end - pos);
				found = nn.Find(x => x.name.Equals(name));
				if (found == null)
				{
					Error.SetErrorText("Unknow name <" + name + ">in format string", args[0].col, args[0].row, args[0].box);
					return false;
				}
				// A name with no matching argument is reported at the position of the previous
				// argument.
				if (args[argIndex] == null)
				{
					Error.SetErrorMsg(EN.e155, args[argIndex - 1].col, args[argIndex - 1].row, args[argIndex - 1].box);
					return false;
				}
				if (found.alias != null)
					found = found.alias;
				// The unit is cleared on the token itself before the copy, so the bound value
				// carries no unit and the caller's token loses its unit as well.
				args[argIndex].unit = null;
				found.Value = new Number((Number)args[argIndex]);
				found.argNum = argIndex;
				argIndex++;

				pos = end;
			}

			// Once the names run out, any further non-null argument means more values were
			// supplied than names.
			if (args[argIndex] != null)
			{
				Error.SetErrorMsg(EN.e154, args[argIndex].col, args[argIndex].row, args[argIndex].box);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Hands this Number and the raw argument tokens to a new SmartGeometric.Triangle and
		/// returns its Execute result. The following wrappers do the same for the other shapes.
		/// </summary>
		internal bool Tridim(Token[] args)
		{
			SmartGeometric.Triangle triangle = new SmartGeometric.Triangle();
			return triangle.Execute(this, args);
		}

		internal bool Rectan(Token[] args)
		{
			SmartGeometric.Rectangles rectangles = new SmartGeometric.Rectangles();
			return rectangles.Execute(this, args);
		}

		internal bool Rhombus(Token[] args)
		{
			SmartGeometric.Rhombus rhombus = new SmartGeometric.Rhombus();
			return rhombus.Execute(this, args);
		}

		internal bool Rhomboid(Token[] args)
		{
			SmartGeometric.Rhomboid rhomboid = new SmartGeometric.Rhomboid();
			return rhomboid.Execute(this, args);
		}

		internal bool Trapezoid(Token[] args)
		{
			SmartGeometric.Trapezoid trapezoid = new SmartGeometric.Trapezoid();
			return trapezoid.Execute(this, args);
		}

		internal bool Circle(Token[] args)
		{
			SmartGeometric.Circle circle = new SmartGeometric.Circle();
			return circle.Execute(this, args);
		}

		internal bool Trigonometry(Token[] args)
		{
			SmartGeometric.Trigonometry trigonometry = new SmartGeometric.Trigonometry();
			return trigonometry.Execute(this, args);
		}

		internal bool Cube(Token[] args)
		{
			SmartGeometric.Cube cube = new SmartGeometric.Cube();
			return cube.Execute(this, args);
		}

		/// <summary>
		/// Same delegation pattern as the geometry wrappers, but to a new
		/// SmartElectric.SmartEBasic.
		/// </summary>
		internal bool Electric(Token[] args)
		{
			SmartElectric.SmartEBasic electric = new SmartElectric.SmartEBasic();
			return electric.Execute(this, args);
		}

		/// <summary>
		/// Optional display and list-limit data, created on demand by ListLimits. Clear drops it,
		/// and Clone copies only part of it.
		/// </summary>
		public NumberExtension nex = null;
		public bool IsListConstant = false;
		/// <summary>
		/// Source position used in error reports. Incl, Excl and the shifts report a list operand
		/// at b.col + 1 and b.row.
		/// </summary>
		public short col = 0;
		public short row = 0;
		public Box box = null;
		/// <summary>
		/// Unit attached to the value. Read(Number) clones it from the source, and the arithmetic
		/// operations rebuild it through UnitTools.CreateUnit.
		/// </summary>
		public Unit unit = null;

		/// <summary>
		/// Empty Number. No field is set until a setter or a Read method runs.
		/// </summary>
		public Number()
		{
		}

		/// <summary>
		/// Stores v through Read(double), so the stored form follows Mode.mathMode: Real, Decimal,
		/// or a BigNum mantissa with exponent.
		/// </summary>
		public Number(double v)
		{
			Read(v);
		}

		/// <summary>
		/// Deep copy through Read(Number). List elements are copied recursively and the unit is
		/// cloned, and a pending user break throws out of the constructor.
		/// </summary>
		public Number(Number n)
		{
			Read(n);
		}

		/// <summary>
		/// Alias of lg. Writing a fraction numerator overwrites any Long or Index value and vice
		/// versa, and typeFlag is not touched.
		/// </summary>
		public long numerator
		{
			get { return this.lg; }
			set { this.lg = value; }
		}

		/// <summary>
		/// Reads the value as a BigInteger mantissa. As a side effect it writes the matching
		/// exponent into this, so callers must read big before exponent, as Read(Number) and Log10
		/// do. Long and Index values return lg with exponent 0. A stored BigNum returns _infinity
		/// and leaves exponent as it is.
		/// </summary>
		public BigInteger big
		{
			get
			{
				if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
				{
					Number n = BigNumber.DecimalToInfinity(this.dc);
					this.exponent = n.exponent;
					return n.big;
				}
				else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
				{
					Number n = BigNumber.DoubleToInfinity(this.real);
					this.exponent = n.exponent;
					return n.big;
				}
				else if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
				{
					this.exponent = 0;
					return this.lg;
				}
				else if ((this.typeFlag & NumTypeFlagSet.Infinity) != 0)
					return this._infinity;
				else if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
				{
					Error.UseErrorPos(EN.e496); // Big complex not supported, yet
					return 0;
				}
				else if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					Number n = BigNumber.StringToInfinity(this._text);
					this.exponent = n.exponent;
					return n.big;
				}
				else
				{
					if ((this.typeFlag & NumTypeFlagSet.List) != 0)
						Error.UseErrorPos(EN.e163);
					return 0;
				}
			}
			// Clear resets exponent to 0, so any exponent must be assigned after big and never
			// before it.
			set
			{
				this.Clear();
				this._infinity = value;
				this.typeFlag = NumTypeFlagSet.Infinity;
			}
		}

		/// <summary>
		/// Integer view of the value. Double and decimal are truncated toward zero by the casts, so
		/// -2.7 gives -2. A BigNum is truncated by BigNumber.BigTrunc on a copy. A string is parsed
		/// by Convert.ToInt64, which throws on text that is not a whole number.
		/// </summary>
		public long nat
		{
			get
			{
				if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
					return this.lg;
				else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
					return (long)this.real;
				else if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
					return (long)this.dc;
				else if ((this.typeFlag & NumTypeFlagSet.Infinity) != 0)
				{
					Number n = new Number(this);
					return (long)BigNumber.BigTrunc(n.big, n.exponent);
				}
				else if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
				{
					Error.UseErrorPos(EN.e496); // Not supprted, yet
					return 0;
				}
				else if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
					return Convert.ToInt64(this._text);
				else
				{
					if ((this.typeFlag & NumTypeFlagSet.List) != 0)
						Error.UseErrorPos(EN.e163);
					return 0;
				}

			}
			// Stores a Long. Div, Mod, the bit operations and the shifts write their results
			// through here, so those results are Long in Double and Decimal mode.
			set
			{
				this.Clear();
				this.lg = value;
				this.typeFlag = NumTypeFlagSet.Long;
			}
		}

		public double val
		{
			get
			{
				if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
					return this.real;
				else if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
					return (double)this.dc;
				else if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
					return this.lg;
				else if ((this.typeFlag & NumTypeFlagSet.Infinity) != 0)
					return BigNumber.InfinityToDouble(this);
				else if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
				{
					Error.UseErrorPos(EN.e496); // No support complex, yet
					return 0;
				}
				else if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
					return Convert.ToDouble(this._text);
				else
				{
					if ((this.typeFlag & NumTypeFlagSet.List) != 0)
						Error.UseErrorPos(EN.e163);
					return 0;
				}
			}
			// Writing val always leaves a Real value, whatever Mode.mathMode says. The logarithm,
			// root, Exp and Power code writes through this setter, so those results are Real even
			// in Decimal or BigNum mode.
			set
			{
				this.Clear();
				this.real = value;
				this.typeFlag = NumTypeFlagSet.Real;
			}
		}

		/// <summary>
		/// Decimal view of the value. The cast from double throws OverflowException when the double
		/// lies outside decimal's range, and strings are parsed with the current culture.
		/// </summary>
		public decimal dec
		{
			get
			{
				if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
					return this.dc;
				else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
					return (decimal)this.real;
				else if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
					return (decimal)this.lg;
				else if ((this.typeFlag & NumTypeFlagSet.Infinity) != 0)
					return BigNumber.InfinityToDecimal(this);
				else if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
				{
					Error.UseErrorPos(EN.e496); // no support complex, yet
					return 0;
				}
				else if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
					return Convert.ToDecimal(this._text);
				else
				{
					if ((this.typeFlag & NumTypeFlagSet.List) != 0)
						Error.UseErrorPos(EN.e163);
					return 0;
				}
			}
			// Count_ increments through this setter, so counts are stored as Decimal in every math
			// mode.
			set
			{
				this.Clear();
				this.dc = value;
				this.typeFlag = NumTypeFlagSet.Decimal;
			}
		}

		/// <summary>
		/// Complex view of the value. The real kinds become a complex number with a zero imaginary
		/// part.
		/// </summary>
		public Complex complex
		{
			get
			{
				if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
					return _complex;
				else if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
					return (Complex)this.dc;
				else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
					return (Complex)this.real;
				else if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
					return (Complex)this.lg;
				else if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					Error.UseErrorPos(EN.e497); // There is no string to complex conversion.
					return Complex.Zero;
				}
				else if ((this.typeFlag & NumTypeFlagSet.List) != 0)
				{
					Error.UseErrorPos(EN.e163); // Complex - no conversion to array
					return 0;
				}
				else
					return Complex.Zero;
			}
			set
			{
				this.Clear();
				this._complex = new Complex(value.Real, value.Imaginary);
				this.typeFlag = NumTypeFlagSet.tfComplex;
			}
		}

		/// <summary>
		/// Text view of any scalar, using the default ToString of the stored type. For a BigNum the
		/// decimal point is inserted n.Length + exponent characters from the left: mantissa 12345
		/// with exponent -2 gives "123.45", and -12345 gives "-123.45".
		/// </summary>
		public string text
		{
			get
			{
				if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
					return this._text;
				else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
					return this.real.ToString();
				else if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
					return this.dc.ToString();
				else if ((this.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
					return this.lg.ToString();
				else if ((this.typeFlag & NumTypeFlagSet.tfComplex) != 0)
					return this._complex.ToString();
				else if ((this.typeFlag & NumTypeFlagSet.Infinity) != 0)
				{
					string n = this._infinity.ToString();
					if (this.exponent != 0)
					{
						int i = n.Length + this.exponent;
						n = n.Insert(i, ".");
					}
					return n;
				}
				else if ((this.typeFlag & NumTypeFlagSet.List) != 0)
				{
					Error.UseErrorPos(EN.e163); // Array -> No conversion to string
					return "";
				}
				return "";
			}
			set
			{
				this.Clear();
				this._text = value;
				this.typeFlag = NumTypeFlagSet.tfString;
			}
		}

		/// <summary>
		/// Resets every stored form, the list, options, roundMode, unit, watch and nex, and sets
		/// typeFlag to Nothing. denominator, col, row, box and IsListConstant are kept. Every
		/// property setter and most Read methods start here.
		/// </summary>
		public void Clear()
		{
			this._complex = 0; ;
			this.dc = 0;
			this.exponent = 0;
			this._infinity = 0;
			this.lg = 0;
			this.list = null;
			this.options = NumberOptionsFlagSet.Nothing;
			this.real = 0;
			this.roundMode = RoundMode.rmRound;
			this._text = "";
			this.typeFlag = NumTypeFlagSet.Nothing;
			this.unit = null;
			this.watch = 0;
			this.nex = null;
		}

		/// <summary>
		/// Number of bytes the garbage collector currently counts as allocated, read without
		/// forcing a collection, so the figure can include unreachable objects.
		/// </summary>
		public static long MemorySize
		{
			get { return System.GC.GetTotalMemory(false); }
		}

		/// <summary>
		/// Fills nex with the smallest and largest element and the longest string length of a flat
		/// list, creating nex when needed, and returns false for a null or empty list. The first
		/// element decides the kind of scan: if it is exactly a string, only string lengths are
		/// measured; otherwise values are compared in the current math mode. Min and max start as
		/// copies of list[0] and have their dc or real field written directly, so they keep
		/// list[0]'s typeFlag. In BigNum mode no comparison runs.
		/// </summary>
		public bool ListLimits()
		{
			if (this.list != null && this.list.Length >= 1)
			{
				if (this.nex == null)
					this.nex = new NumberExtension();

				this.nex.minListValue = new Number(this.list[0]);
				this.nex.maxListValue = new Number(this.list[0]);
				this.nex.maxStringLen = 0;

				for (int i = 0; i < this.list.Length; i++)
				{
					if (this.list[0].typeFlag == NumTypeFlagSet.tfString)
						this.nex.maxStringLen = (short)Math.Max(this.nex.maxStringLen, this.list[i].text.Length);
					else if (Mode.mathMode == MathAccuracyMode.Decimal)
					{
						this.nex.maxListValue.dc = Math.Max(this.nex.maxListValue.dc, this.list[i].dc);
						nex.minListValue.dc = Math.Min(nex.minListValue.dc, this.list[i].dc);
					}
					else if (Mode.mathMode == MathAccuracyMode.Double)
					{
						nex.maxListValue.real = Math.Max(nex.maxListValue.real, this.list[i].real);
						nex.minListValue.real = Math.Min(nex.minListValue.real, this.list[i].real);
					}
				}
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Classifies two operands by the flag bits they share, tested in the order Boolean, Real,
		/// Decimal, Infinity, string. A pair of Real|Boolean values therefore counts as ltBoolean.
		/// ltNil is the fallback.
		/// </summary>
		public PairType GetPairType(Number a, Number b)
		{
			NumTypeFlagSet tf = a.typeFlag & b.typeFlag;
			if (tf != 0)
			{
				if ((tf & NumTypeFlagSet.Boolean) != 0) return PairType.ltBoolean;
				if ((tf & NumTypeFlagSet.Real) != 0) return PairType.ltReal;
				if ((tf & NumTypeFlagSet.Decimal) != 0) return PairType.ltDecimal;
				if ((tf & NumTypeFlagSet.Infinity) != 0) return PairType.ltHigh;
				if ((tf & NumTypeFlagSet.tfString) != 0) return PairType.ltString;
				if ((a.typeFlag & NumTypeFlagSet.Infinity) != 0 && (b.typeFlag & NumTypeFlagSet.Real) != 0)
					return PairType.ltHighL;
				if ((b.typeFlag & NumTypeFlagSet.Infinity) != 0 && (a.typeFlag & NumTypeFlagSet.Real) != 0)
					return PairType.ltHighR;
			}
			return PairType.ltNil;
		}

		/// <summary>
		/// Nil is a kind of its own; after Clear no other flag or value remains.
		/// </summary>
		public void SetNil()
		{
			this.Clear();
			this.typeFlag = NumTypeFlagSet.Nil;
		}

		/// <summary>
		/// Stores n in the form chosen by Mode.mathMode: Real, Decimal, or a BigNum mantissa with
		/// exponent 0 left by Clear. The comparison results and SetEndless are built through this
		/// overload.
		/// </summary>
		public void Read(long n)
		{
			this.Clear();
			if (Mode.mathMode == MathAccuracyMode.Double)
				this.val = n;
			else if (Mode.mathMode == MathAccuracyMode.Decimal)
				this.dec = n;
			else if (Mode.mathMode == MathAccuracyMode.BigNum)
				this.big = n;

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug.visible)
				DebugTools.debug.SetTraceValue(this);
		}

		/// <summary>
		/// In BigNum mode the double is converted by BigNumber.DoubleToInfinity. big is assigned
		/// before exponent because the big setter clears exponent.
		/// </summary>
		public void Read(double n)
		{
			this.Clear();
			if (Mode.mathMode == MathAccuracyMode.Double)
				this.val = n;
			else if (Mode.mathMode == MathAccuracyMode.Decimal)
				this.dec = (decimal)n;
			else if (Mode.mathMode == MathAccuracyMode.BigNum)
			{
				Number inf = BigNumber.DoubleToInfinity(n);
				this.big = inf.big;
				this.exponent = inf.exponent;
			}

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug.visible)
				DebugTools.debug.SetTraceValue(this);
		}

		/// <summary>
		/// Decimal twin of Read(double). Double mode narrows the value to double and keeps only
		/// double precision.
		/// </summary>
		public void Read(decimal n)
		{
			this.Clear();
			if (Mode.mathMode == MathAccuracyMode.Double)
				this.val = (double)n;
			else if (Mode.mathMode == MathAccuracyMode.Decimal)
				this.dec = n;
			else if (Mode.mathMode == MathAccuracyMode.BigNum)
			{
				Number inf = BigNumber.DecimalToInfinity(n);
				this.big = inf.big;
				this.exponent = inf.exponent;
			}

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug.visible)
				DebugTools.debug.SetTraceValue(this);
		}

		public void Read(Complex n) // Always double accuracy, even decimal or bignum
		{
			this.Clear();
			this.complex = n;

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug.visible)
				DebugTools.debug.SetTraceValue(this);
		}

		/// <summary>
		/// Copies this through the copy constructor, then overwrites every field with the raw
		/// stored values, so the clone keeps the exact typeFlag even for mixed flags set by
		/// OverRead. The list is assigned by reference afterwards, so clone and original share the
		/// same element objects, unlike new Number(this). From nex only the result, exponent,
		/// post-result and unit strings and the result length are copied; the min and max list
		/// values are not.
		/// </summary>
		public Number Clone()
		{
			Number clone = new Number(this);
			clone.exponent = this.exponent;
			clone.box = this.box;
			clone.col = this.col;
			clone._complex = new Complex(this._complex.Real, this._complex.Imaginary); ;
			clone.dc = this.dc;
			clone._infinity = this._infinity;
			clone.lg = this.lg;
			clone.list = this.list;
			clone.options = this.options;
			clone.real = this.real;
			clone.roundMode = this.roundMode;
			clone.row = this.row;
			clone._text = this._text;
			clone.typeFlag = this.typeFlag;
			clone.unit = this.unit;
			clone.watch = this.watch;

			if (this.nex != null)
			{
				clone.nex = new NumberExtension();

				clone.nex.resultString = this.nex.resultString;
				clone.nex.exponentString = this.nex.exponentString;
				clone.nex.postResultString = this.nex.postResultString;
				clone.nex.resultLength = this.nex.resultLength;
				clone.nex.unitString = this.nex.unitString;
			}

			return clone;
		}

		/// <summary>
		/// Copy routine similar to Read(Number), but only the list branch clears first. A string or
		/// fraction source overwrites just those fields, and the string branch adds tfString to
		/// whatever flags this already has. Scalars that are neither strings nor fractions are
		/// converted by Mode.mathMode rather than by their own type. The user-break check throws
		/// outside the try, so the exception reaches the caller.
		/// </summary>
		public void Read150714(Number n)
		{
			if (CalcTools.UserBreak())
				throw new Exception("User break");

			int i, j;
			try
			{
				if ((n.typeFlag & NumTypeFlagSet.List) != 0)
				{
					this.Clear();
					this.list = new Number[n.list.Length];
					this.typeFlag = NumTypeFlagSet.List;

					for (i = 0; i < this.list.Length; ++i)
					{
						this.list[i] = new Number();
						this.list[i].Read(n.list[i]);
					}
				}
				else if ((n.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					this._text = n._text;
					this.typeFlag |= NumTypeFlagSet.tfString;
				}
				else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					this.numerator = n.numerator;
					this.denominator = n.denominator;
					this.typeFlag = NumTypeFlagSet.Fraction;
				}
				else
				{
					if (Mode.mathMode == MathAccuracyMode.Double)
						this.val = n.val;
					else if (Mode.mathMode == MathAccuracyMode.Decimal)
						this.dec = n.dec;
					else if (Mode.mathMode == MathAccuracyMode.BigNum)
					{
						this.big = n.big;
						this.exponent = n.exponent;
					}

					if (n.typeFlag == NumTypeFlagSet.Boolean)
					{
						this.typeFlag &= ~(NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal);
						this.typeFlag |= NumTypeFlagSet.Boolean;
					}
					else if (n.typeFlag == NumTypeFlagSet.Endless)
					{
						this.typeFlag &= ~(NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal);
						this.typeFlag |= NumTypeFlagSet.Endless;
					}
				}
			}
			catch (Exception e)
			{
				j = 3025;
				Error.UseErrorTextPos(j.ToString("#:") + e.Message);
			}

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug != null)
				DebugTools.debug.SetTraceValue(this);

			if (n.unit != null)
				this.unit = n.unit.Clone();
		}

		/// <summary>
		/// Copies n into this and keeps its kind. Nil, lists (copied element by element,
		/// recursively), strings, fractions, Real, Decimal and BigNum keep their type whatever
		/// Mode.mathMode says. Other kinds, such as Long or Index, are converted to the mode's
		/// form. Example: a Long 5 read in Decimal mode becomes Decimal 5.
		/// </summary>
		public void Read(Number n)
		{
			// Tested before the try, so the user-break exception is not turned into an error
			// message but propagates to the caller.
			if (CalcTools.UserBreak())
				throw new Exception("User break");

			int i, j;
			try
			{
				this.Clear();
				if ((n.typeFlag & NumTypeFlagSet.Nil) != 0)
				{
					// Nil keeps a zeroed value beneath its flag; the val write is replaced at once
					// by the Nil flag alone.
					this.val = 0;
					this.typeFlag = NumTypeFlagSet.Nil;
				}
				else if ((n.typeFlag & NumTypeFlagSet.List) != 0)
				{
					this.list = new Number[n.list.Length];
					this.typeFlag = NumTypeFlagSet.List;

					for (i = 0; i < this.list.Length; ++i)
					{
						this.list[i] = new Number();
						this.list[i].Read(n.list[i]);
					}
				}
				else if ((n.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					this._text = n._text;
					this.typeFlag |= NumTypeFlagSet.tfString;
				}
				else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					this.numerator = n.numerator;
					this.denominator = n.denominator;
					this.typeFlag = NumTypeFlagSet.Fraction;
				}
				else if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
				{
					this.val = n.val;
					this.typeFlag = NumTypeFlagSet.Real;
				}
				else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
				{
					this.dec = n.dec;
					this.typeFlag = NumTypeFlagSet.Decimal;
				}
				else if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
				{
					// big is read before exponent because the getter can refresh n.exponent. For a
					// stored BigNum it returns _infinity, and the exponent is copied unchanged.
					this.big = n.big;
					this.exponent = n.exponent;
					this.typeFlag = NumTypeFlagSet.Infinity;
				}
				else
				{
					if (Mode.mathMode == MathAccuracyMode.Double)
					{
						this.val = n.val;
						this.typeFlag = NumTypeFlagSet.Real;
					}
					else if (Mode.mathMode == MathAccuracyMode.Decimal)
					{
						this.dec = n.dec;
						this.typeFlag = NumTypeFlagSet.Decimal;
					}
					else if (Mode.mathMode == MathAccuracyMode.BigNum)
					{
						this.big = n.big;
						this.exponent = n.exponent;
						this.typeFlag = NumTypeFlagSet.Infinity;
					}
				}

				// Only an exact Boolean or Endless flag is re-tagged here. A mixed flag such as
				// Real|Boolean, as produced by Equal, took the Real branch above and ends up as
				// Real alone.
				if (n.typeFlag == NumTypeFlagSet.Boolean)
				{
					// The mode flag set by the fallback branch is swapped for Boolean or Endless,
					// and the converted value stays.
					this.typeFlag &= ~(NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal);
					this.typeFlag |= NumTypeFlagSet.Boolean;
				}
				else if (n.typeFlag == NumTypeFlagSet.Endless)
				{
					this.typeFlag &= ~(NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal);
					this.typeFlag |= NumTypeFlagSet.Endless;
				}
			}
			catch (Exception e)
			{
				j = 3025;
				// The "#:" format prints the number followed by a colon, so the message reads
				// "3025:" followed by the exception text.
				Error.UseErrorTextPos(j.ToString("#:") + e.Message);
			}

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug != null)
				DebugTools.debug.SetTraceValue(this);

			if (n.unit != null)
				this.unit = n.unit.Clone();
		}

		/// <summary>
		/// Forces a Decimal whatever Mode.mathMode says, after checking for a user break. The
		/// explicit flag repeats what the dec setter has already set.
		/// </summary>
		public void ReadDecimal(decimal d)
		{
			if (CalcTools.UserBreak())
				throw new Exception("User break");

			this.Clear();
			this.dec = d;
			this.typeFlag = NumTypeFlagSet.Decimal;
		}

		/// <summary>
		/// Double twin of ReadDecimal: the result is Real in every math mode.
		/// </summary>
		public void ReadDouble(double d)
		{
			if (CalcTools.UserBreak())
				throw new Exception("User break");

			this.Clear();
			this.val = d;
			this.typeFlag = NumTypeFlagSet.Real;
		}

		/// <summary>
		/// Parses decimal text into a BigNum. The first '.' is removed, and exponent becomes its
		/// index minus the remaining length. Example: "123.45" gives k = 3, s = "12345", exponent =
		/// 3 - 5 = -2 and mantissa 12345. A point at index 0 is not removed, so ".5" reaches
		/// BigInteger.Parse with the point still in it. Parse failures are reported with the prefix
		/// "3026:" and leave typeFlag at Nothing.
		/// </summary>
		public void ReadBigNum(string s)
		{
			int k = 0;

			try
			{
				this.Clear();
				k = s.IndexOf('.');
				if (k > 0)
				{
					s = s.Substring(0, k) + s.Substring(k + 1);
					this.exponent = k - s.Length;
				}
				this._infinity = BigInteger.Parse(s);
				this.typeFlag = NumTypeFlagSet.Infinity;
			}
			catch (Exception e)
			{
				Error.UseErrorTextPos(3026.ToString("#:") + e.Message);
			}
		}

		/// <summary>
		/// Stores s as a string after Clear. No numeric parsing happens until a getter such as val
		/// or nat reads it.
		/// </summary>
		public void Read(string s)
		{
			this.Clear();
			this._text = s;
			this.typeFlag = NumTypeFlagSet.tfString;

			if ((this.options & NumberOptionsFlagSet.nfTrace) != 0 && DebugTools.debug.visible)
				DebugTools.debug.SetTraceValue(this);
		}

		/// <summary>
		/// Appends only to a string value. Any other kind reports e221 and stays unchanged.
		/// </summary>
		public void StrAppend(string s)
		{
			if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
				this._text += s;
			else
				Error.UseErrorPos(EN.e221);
		}

		/// <summary>
		/// Appends a's raw string field rather than a.text. A non-string a holds an empty or null
		/// field there and appends nothing, which is why ConnectString passes b.text through the
		/// string overload.
		/// </summary>
		public void StrAppend(Number a)
		{
			if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
				this._text += a._text;
			else
				Error.UseErrorPos(EN.e221);
		}

		/// <summary>
		/// Overwrites t1's elements position by position with deep copies of n's elements.
		/// Positions beyond n's length become Nil, extra elements of n are ignored, and t1's length
		/// never changes.
		/// </summary>
		public void _ReplaceContent(ref Number t1, ref Number n)
		{
			for (int i = 0; i < t1.list.Length; ++i)
			{
				if (i < n.list.Length)
					t1.list[i].Read(n.list[i]);
				else t1.list[i].SetNil();
			}
		}

		/// <summary>
		/// Replaces element idx of this list with n. A single-element list takes n itself by
		/// reference and ignores idx. A flat list copies n into the existing element. A nested list
		/// is rewritten level by level from element idx, descending through the first element of
		/// both t1 and n, so n must be nested at least as deep as t1.
		/// </summary>
		public void ReplaceContent(long idx, Number n)
		{
			if (this.list.Length == 1)
				this.list[0] = n;
			else
			{
				Number t0 = this.list[0];
				if (t0.list == null)
					this.list[idx].Read(n);
				else
				{
					Number t1 = this.list[idx];

					// Each pass rewrites the current level with deep copies, which include the
					// deeper levels, then moves one level down along the first elements. The loop
					// ends at the first element that has no list.
					while (t1.list != null)
					{
						this._ReplaceContent(ref t1, ref n);
						t1 = t1.list[0];
						n = n.list[0];
					}
				}
			}
		}

		/// <summary>
		/// Writes a double beside whatever is already stored and adds Real to the flags without
		/// calling Clear, so one Number can carry several forms. Each getter then picks the first
		/// flag it tests, so val and dec can return different values. The long and decimal
		/// overloads below work the same way.
		/// </summary>
		public void OverRead(double n)
		{
			this.real = n;
			this.typeFlag |= NumTypeFlagSet.Real;
		}

		public void OverRead(long n)
		{
			this.lg = n;
			this.typeFlag |= NumTypeFlagSet.Long;
		}

		public void OverRead(decimal n)
		{
			this.dc = n;
			this.typeFlag |= NumTypeFlagSet.Decimal;
		}

		/// <summary>
		/// Stores a as the index in lg and adds the Index flag to the existing flags. Index() later
		/// reports lg + 1 for a list that carries this flag.
		/// </summary>
		public void SetIndex(long a)
		{
			this.lg = a;
			this.typeFlag |= NumTypeFlagSet.Index;
		}

		/// <summary>
		/// Resizes the list to len. The first min(len, old length) elements are deep-copied and the
		/// rest are new, empty Numbers, which the Join helpers overwrite with zeros. typeFlag is
		/// not changed, and a null list simply becomes len empty elements. Example: [1,2,3] with
		/// len 5 gives 1, 2, 3 and two empty slots.
		/// </summary>
		public void SetLength(long len)
		{
			Number[] newList = new Number[len];
			for (long i = 0; i < len; ++i)
				newList[i] = new Number();

			if (this.list != null)
			{
				for (long i = 0; i < Math.Min(len, this.list.Length); ++i)
					newList[i].Read(this.list[i]);

				this.list = newList;
			}
			this.list = newList;
		}

		/// <summary>
		/// Zero test for scalars, checked in the order Real, Decimal, BigNum, Endless, Long.
		/// Endless, strings, lists, fractions, Complex and Index-only values all count as not zero.
		/// A BigNum tests its mantissa, which is zero whatever the exponent.
		/// </summary>
		public static bool IsNull(Number n)
		{
			if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
				return n.val == 0;
			else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
				return n.dec == 0;
			else if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
				return n._infinity.IsZero;
			else if ((n.typeFlag & NumTypeFlagSet.Endless) != 0)
				return false;
			else if ((n.typeFlag & NumTypeFlagSet.Long) != 0)
				return n.nat == 0;
			else
				return false;
		}

		public static bool IsNotNull(Number n)
		{
			return !IsNull(n);
		}

		public string GetString()
		{
			string str = "";

			return str;
		}

		public string GetString(int radix, int Limit)
		{
			string str = "";


			return str;
		}

		public void GetString(int radix, int Limit, ref string nbase, ref int expo)
		{

		}

		public void GetString(int radix, int Limit, ref string nbase, ref string expo)
		{

		}

		/// <summary>
		/// Sorts a flat list ascending in place with AGreaterB, so the order follows Compare in the
		/// current math mode. An adjacent pair out of order is swapped, and the scan then restarts
		/// from index 0; it finishes after a full pass with no swap, and equal elements are never
		/// swapped. Example: [3,1,2] becomes [1,3,2], then [1,2,3]. When the first element is a
		/// list, each row is sorted on its own and the rows keep their order. Nothing happens while
		/// an error is pending.
		/// </summary>
		void Sort_()
		{
			if (Error.IsError())
				return;

			int i;
			Number w;
			if ((this.list != null) && ((this.list[0].typeFlag & NumTypeFlagSet.List) != 0))
				for (i = 0; i < this.list.Length; i++)
					this.list[i].Sort_();
			else
			{
				i = 0;
				while (i < this.list.Length - 1)
				{
					if (Number.AGreaterB(this.list[i], this.list[i + 1]))
					{
						w = this.list[i];
						this.list[i] = this.list[i + 1];
						this.list[i + 1] = w;
						i = 0;
					}
					else
						i++;
				}
			}
		}

		/// <summary>
		/// Sorts a copy: a is deep-copied into this first and is left unchanged.
		/// </summary>
		public void Sort(Number a)
		{
			this.Read(a);
			this.Sort_();
		}

		/// <summary>
		/// Descending twin of Sort_: a pair is swapped when the later element is the greater one.
		/// </summary>
		void DSort_()
		{
			if (Error.IsError())
				return;

			long i;
			Number w;
			if ((this.list != null) && ((this.list[0].typeFlag & NumTypeFlagSet.List) != 0))
				for (i = 0; i < this.list.Length; i++)
					this.list[i].DSort_();
			else
			{
				i = 0;
				while (i < this.list.Length - 1)
				{
					if (Number.AGreaterB(this.list[i + 1], this.list[i]))
					{
						w = this.list[i];
						this.list[i] = this.list[i + 1];
						this.list[i + 1] = w;
						i = 0;
					}
					else
						i++;
				}
			}
		}

		/// <summary>
		/// Descending sort of a copy of a; a itself is not changed.
		/// </summary>
		public void DSort(Number a)
		{
			this.Read(a);
			this.DSort_();
		}

		/// <summary>
		/// Replaces any value with a list of len new, empty Numbers flagged List, which callers
		/// fill through Read. A len of 0 gives an empty list.
		/// </summary>
		public void CreateList(long len)
		{
			this.Clear();
			this.list = new Number[len];
			for (long i = 0; i < len; i++)
				this.list[i] = new Number();
			this.typeFlag = NumTypeFlagSet.List;
		}

		/// <summary>
		/// Drops the list only when this is a list; other kinds are left as they are.
		/// </summary>
		public void DestroyField()
		{
			if ((this.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.list = null;
				this.typeFlag = NumTypeFlagSet.Nothing;
			}
		}

		/// <summary>
		/// Combines two lists element by element. i and j are the lengths of the first rows of a
		/// and b, or 0 for flat lists. Two flat lists give a list as long as the shorter one:
		/// [1,2,3] + [10,20] gives [11,22]. Otherwise the first-row lengths must match, and each
		/// row pair is combined recursively over a's row count. A mismatch, which includes a flat
		/// list against a nested one, reports e177.
		/// </summary>
		public bool Superposed(Number a, Number b, OpId si)
		{
			int i = 0;
			int j = 0;
			bool isResultOK = false;

			if (a.list != null && a.list.Length > 0)
				if (a.list[0].list != null)
					i = a.list[0].list.Length;
				else
					i = 0;

			if (b.list != null && b.list.Length > 0)
				if (b.list[0].list != null)
					j = b.list[0].list.Length;
				else
					j = 0;

			if ((i == 0) && (j == 0))
			{
				i = a.list.Length;
				j = b.list.Length;
				int k = Math.Min(i, j);
				this.list = new Number[k];
				for (int c = 0; c < k; c++)
				{
					if (CalcTools.UserBreak()) return false;
					this.list[c] = new Number();
					// An OpId with no case here leaves the element as an empty Number.
					switch (si)
					{
						case OpId.oiAdd:
							this.list[c].Add(a.list[c], b.list[c]);
							break;
						case OpId.oiSub:
							this.list[c].Sub(a.list[c], b.list[c]);
							break;
						case OpId.oiMul:
							this.list[c].Mul(a.list[c], b.list[c]);
							break;
						case OpId.oiShiftLeft:
							this.list[c].ShiftLeft(a.list[c], b.list[c]);
							break;
						case OpId.oiShiftRight:
							this.list[c].ShiftRight(a.list[c], b.list[c]);
							break;
						case OpId.oiAndBit:
							this.list[c].AndBit(a.list[c], b.list[c]);
							break;
						case OpId.oiOrBit:
							this.list[c].OrBit(a.list[c], b.list[c]);
							break;
						case OpId.oiXorBit:
							this.list[c].XorBit(a.list[c], b.list[c]);
							break;
						case OpId.oiSlash:
							this.list[c].Slash(a.list[c], b.list[c]);
							break;
						case OpId.oiDiv:
							this.list[c].Div(a.list[c], b.list[c]);
							break;
						case OpId.oiMod:
							this.list[c].Mod(a.list[c], b.list[c]);
							break;
						case OpId.oiExclude:
							this.list[c].Excl(a.list[c], b.list[c]);
							break;
						case OpId.oiInclude:
							this.list[c].Incl(a.list[c], b.list[c]);
							break;
						case OpId.oiPower:
							this.list[c].Power(a.list[c], b.list[c]);
							break;
					}
				}
				isResultOK = true;
			}
			else
			{
				if (i == j)
				{
					this.list = new Number[a.list.Length];
					for (int c = 0; c < a.list.Length; c++)
					{
						this.list[c] = new Number();
						// A failed row stops the loop, and the later rows stay null.
						isResultOK = this.list[c].Superposed(a.list[c], b.list[c], si);

						this.typeFlag |= NumTypeFlagSet.List;

						if (!isResultOK)
							break;
					}
				}
				else
					Error.UseErrorPos(EN.e177);
			}
			// The result is flagged List even when an error stopped it part way.
			this.typeFlag = NumTypeFlagSet.List;
			return isResultOK;
		}

		/// <summary>
		/// Combines scalar a with every element of list b, keeping a on the left: 10 - [1,2] gives
		/// [9,8]. An unsupported operation reports e190 for each element. The result is flagged
		/// List, and true is returned unless the user breaks.
		/// </summary>
		public bool FieldBOnly(Number a, Number b, OpId si)
		{
			this.list = new Number[b.list.Length];
			for (int i = 0; i < b.list.Length; i++)
			{
				if (CalcTools.UserBreak()) return false;

				this.list[i] = new Number();
				switch (si)
				{
					case OpId.oiAdd:
						this.list[i].Add(a, b.list[i]);
						break;
					case OpId.oiSub:
						this.list[i].Sub(a, b.list[i]);
						break;
					case OpId.oiMul:
						this.list[i].Mul(a, b.list[i]);
						break;
					case OpId.oiSlash:
						this.list[i].Slash(a, b.list[i]);
						break;
					case OpId.oiDiv:
						this.list[i].Div(a, b.list[i]);
						break;
					case OpId.oiMod:
						this.list[i].Mod(a, b.list[i]);
						break;
					case OpId.oiPower:
						this.list[i].Power(a, b.list[i]);
						break;
					case OpId.oiAndBit:
						this.list[i].AndBit(a, b.list[i]);
						break;
					case OpId.oiOrBit:
						this.list[i].OrBit(a, b.list[i]);
						break;
					case OpId.oiXorBit:
						this.list[i].XorBit(a, b.list[i]);
						break;
					case OpId.oiShiftLeft:
						this.list[i].ShiftLeft(a, b.list[i]);
						break;
					case OpId.oiShiftRight:
						this.list[i].ShiftRight(a, b.list[i]);
						break;
					case OpId.oiInclude:
						this.list[i].Incl(a, b.list[i]);
						break;
					case OpId.oiExclude:
						this.list[i].Excl(a, b.list[i]);
						break;
					default:
						Error.UseErrorPos(EN.e190);
						break;
				}
			}
			this.typeFlag = NumTypeFlagSet.List;
			return true;
		}

		/// <summary>
		/// Combines every element of list a with scalar b on the right: [1,2] - 10 gives [-9,-8].
		/// Unsupported operations report e190 as in FieldBOnly.
		/// </summary>
		public bool FieldAOnly(Number a, Number b, OpId si)
		{
			this.list = new Number[a.list.Length];
			for (int i = 0; i < a.list.Length; i++)
			{
				if (CalcTools.UserBreak()) return false;
				this.list[i] = new Number();
				switch (si)
				{
					case OpId.oiAdd:
						this.list[i].Add(a.list[i], b);
						break;
					case OpId.oiAndBit:
						this.list[i].AndBit(a.list[i], b);
						break;
					case OpId.oiDiv:
						this.list[i].Div(a.list[i], b);
						break;
					case OpId.oiExclude:
						this.list[i].Excl(a.list[i], b);
						break;
					case OpId.oiInclude:
						this.list[i].Incl(a.list[i], b);
						break;
					case OpId.oiMod:
						this.list[i].Mod(a.list[i], b);
						break;
					case OpId.oiMul:
						this.list[i].Mul(a.list[i], b);
						break;
					case OpId.oiOrBit:
						this.list[i].OrBit(a.list[i], b);
						break;
					case OpId.oiPower:
						this.list[i].Power(a.list[i], b);
						break;
					case OpId.oiShiftLeft:
						this.list[i].ShiftLeft(a.list[i], b);
						break;
					case OpId.oiShiftRight:
						this.list[i].ShiftRight(a.list[i], b);
						break;
					case OpId.oiSlash:
						this.list[i].Slash(a.list[i], b);
						break;
					case OpId.oiSub:
						this.list[i].Sub(a.list[i], b);
						break;
					case OpId.oiXorBit:
						this.list[i].XorBit(a.list[i], b);
						break;
					default:
						Error.UseErrorPos(EN.e190);
						break;
				}
			}
			this.typeFlag = NumTypeFlagSet.List;
			return true;
		}

		/// <summary>
		/// Outer product of two flat lists: element [i][j] is a[i] op b[j], giving a matrix with
		/// a's length as rows and b's length as columns. Example: [1,2] times [10,20,30] gives
		/// [[10,20,30],[20,40,60]]. Field calls this only when NumberTools.newDimension is set;
		/// otherwise two lists go to Superposed.
		/// </summary>
		public bool FieldAB(Number a, Number b, OpId si)
		{
			this.list = new Number[a.list.Length];
			for (int i = 0; i < a.list.Length; i++)
			{
				this.list[i] = new Number();
				this.list[i].list = new Number[b.list.Length];

				for (int j = 0; j < b.list.Length; j++)
				{
					if (CalcTools.UserBreak()) return false;

					this.list[i].list[j] = new Number();
					switch (si)
					{
						case OpId.oiAdd:
							this.list[i].list[j].Add(a.list[i], b.list[j]);
							break;
						case OpId.oiSub:
							this.list[i].list[j].Sub(a.list[i], b.list[j]);
							break;
						case OpId.oiMul:
							this.list[i].list[j].Mul(a.list[i], b.list[j]);
							break;
						case OpId.oiSlash:
							this.list[i].list[j].Slash(a.list[i], b.list[j]);
							break;
						case OpId.oiDiv:
							this.list[i].list[j].Div(a.list[i], b.list[j]);
							break;
						case OpId.oiMod:
							this.list[i].list[j].Mod(a.list[i], b.list[j]);
							break;
						case OpId.oiPower:
							this.list[i].list[j].Power(a.list[i], b.list[j]);
							break;
						case OpId.oiAndBit:
							this.list[i].list[j].AndBit(a.list[i], b.list[j]);
							break;
						case OpId.oiOrBit:
							this.list[i].list[j].OrBit(a.list[i], b.list[j]);
							break;
						case OpId.oiXorBit:
							this.list[i].list[j].XorBit(a.list[i], b.list[j]);
							break;
						case OpId.oiShiftLeft:
							this.list[i].list[j].ShiftLeft(a.list[i], b.list[j]);
							break;
						case OpId.oiShiftRight:
							this.list[i].list[j].ShiftRight(a.list[i], b.list[j]);
							break;
						case OpId.oiInclude:
							this.list[i].list[j].Incl(a.list[i], b.list[j]);
							break;
						case OpId.oiExclude:
							this.list[i].list[j].Excl(a.list[i], b.list[j]);
							break;
						default:
							Error.UseErrorPos(EN.e190);
							break;
					}
				}
				this.list[i].typeFlag = NumTypeFlagSet.List;
			}
			this.typeFlag = NumTypeFlagSet.List;
			return true;
		}

		/// <summary>
		/// Routes a binary operation with list operands and returns false when neither operand is a
		/// list, which tells the caller to compute a scalar result. A list a with a string b
		/// reports e215. Two lists go element-wise through Superposed unless
		/// NumberTools.newDimension is set. Otherwise a nested a recurses row by row through
		/// FieldMultiLevelA, a list b goes to FieldMultiLevelB when nested or FieldAB when flat, a
		/// scalar b uses FieldAOnly, and a scalar a with a list b uses FieldBOnly.
		/// </summary>
		public bool Field(Number a, Number b, OpId si)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				if ((b.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					Error.UseErrorPos(EN.e215); // Array - no string concatenation
					return false;
				}

				else if ((b.typeFlag & NumTypeFlagSet.List) != 0 && !NumberTools.newDimension)
					return this.Superposed(a, b, si);

				else if ((a.list != null) && (a.list.Length > 0) && ((a.list[0].typeFlag & NumTypeFlagSet.List) != 0))
					return this.FieldMultiLevelA(a, b, si);

				else if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				{
					if ((b.list != null) && (b.list.Length > 0) && ((b.list[0].typeFlag & NumTypeFlagSet.List) != 0))
						return this.FieldMultiLevelB(a, b, si);
					else
						return this.FieldAB(a, b, si);
				}
				else
				{
					return this.FieldAOnly(a, b, si);
				}
			}
			else
			{
				if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				{
					return this.FieldBOnly(a, b, si);
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Applies a unary operation to every element of list a, and returns false for a non-list
		/// so the caller computes a scalar. When this and a are different objects, a new result
		/// list is built and each element of a is set to null after use, so a's list is consumed.
		/// When they are the same object, the elements are updated in place. An OpId with no case
		/// here, such as oiGon, leaves a new empty element.
		/// </summary>
		public bool Field(Number a, OpId si)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				if (this != a)
					this.list = new Number[a.list.Length];

				for (int i = 0; i < a.list.Length; i++)
				{
					if (CalcTools.UserBreak()) return false;

					if (this.list[i] == null)
						this.list[i] = new Number();

					switch (si)
					{
						case OpId.oiAbs:
							this.list[i].Abs(a.list[i]);
							break;
						case OpId.oiAdd:
							this.list[i].Add(a.list[i]);
							break;
						case OpId.oiArcCos:
							this.list[i].ArcCos(a.list[i]);
							break;
						case OpId.ArcSin:
							this.list[i].ArcSin(a.list[i]);
							break;
						case OpId.oiArcTan:
							this.list[i].ArcTan(a.list[i]);
							break;
						case OpId.oiCeil:
							this.list[i].Ceil(a.list[i]);
							break;
						case OpId.oiCos:
							this.list[i].Cos(a.list[i]);
							break;
						case OpId.oiCosh:
							this.list[i].Cosh(a.list[i]);
							break;
						case OpId.oiCot:
							this.list[i].Cot(a.list[i]);
							break;
						case OpId.oiDeg:
							this.list[i].Deg(a.list[i]);
							break;
						case OpId.oiExp:
							this.list[i].Exp(a.list[i]);
							break;
						case OpId.oiFloor:
							this.list[i].Floor(a.list[i]);
							break;
						case OpId.oiFrac:
							this.list[i].Frac(a.list[i]);
							break;
						case OpId.oiInt:
							this.list[i].Int(a.list[i]);
							break;
						case OpId.oiLog:
							this.list[i].Log(a.list[i]);
							break;
						case OpId.oiLog2:
							this.list[i].Log2(a.list[i]);
							break;
						case OpId.oiLog8:
							this.list[i].Log8(a.list[i]);
							break;
						case OpId.oiLog10:
							this.list[i].Log10(a.list[i]);
							break;
						case OpId.oiLg:
							this.list[i].Lg(a.list[i]);
							break;
						case OpId.oiLog16:
							this.list[i].Log16(a.list[i]);
							break;
						case OpId.oiLn:
							this.list[i].Ln(a.list[i]);
							break;
						case OpId.oiNot:
							this.list[i].Not(a.list[i]);
							break;
						case OpId.oiRad:
							this.list[i].Rad(a.list[i]);
							break;
						case OpId.oiRnd:
							this.list[i].Rnd(a.list[i]);
							break;
						case OpId.oiRoot:
							this.list[i].Root(a.list[i]);
							break;
						case OpId.oiRound:
							this.list[i].Round(a.list[i]);
							break;
						case OpId.oiSign:
							this.list[i].Sign(a.list[i]);
							break;
						case OpId.oiSin:
							this.list[i].Sin(a.list[i]);
							break;
						case OpId.oiSinh:
							this.list[i].Sinh(a.list[i]);
							break;
						case OpId.oiSqr:
							this.list[i].Sqr(a.list[i]);
							break;
						case OpId.oiSqrt:
							this.list[i].Sqrt(a.list[i]);
							break;
						case OpId.oiTrunc:
							this.list[i].Trunc(a.list[i]);
							break;
						case OpId.oiTan:
							this.list[i].Tan(a.list[i]);
							break;
						case OpId.oiTanh:
							this.list[i].Tanh(a.list[i]);
							break;
					}

					if (this != a)
						a.list[i] = null;
				}
				this.typeFlag = NumTypeFlagSet.List;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Concatenates two values as text when at least one of them is a string. A string a is
		/// copied and b is appended, using b.text for a non-string b, which renders with the
		/// current culture. A non-string a is first turned into its text. When neither is a string,
		/// this is left unchanged. Example: "x=" and 3 give "x=3".
		/// </summary>
		public void ConnectString(Number a, Number b)
		{
			if ((a.typeFlag & NumTypeFlagSet.tfString) != 0)
			{
				this.Read(a);
				if ((b.typeFlag & NumTypeFlagSet.tfString) != 0)
					this.StrAppend(b);
				else
					this.StrAppend(b.text);
			}
			else
			{
				if ((b.typeFlag & NumTypeFlagSet.tfString) != 0)
				{
					this.Read(a.text);
					if ((b.typeFlag & NumTypeFlagSet.tfString) != 0)
						this.StrAppend(b);
					else
						this.StrAppend(b.text);
				}
				else
					return;
			}
		}

		public static bool IsNull(double n)
		{
			return n == 0;
		}

		public static bool IsNull(decimal n)
		{
			return n == 0;
		}

		/// <summary>
		/// Turns Result into Endless and returns true when fs contains the Endless bit. The
		/// operations pass the OR of their operands' flags, so a single Endless operand makes the
		/// whole result Endless.
		/// </summary>
		public static bool CheckEndless(Number Result, NumTypeFlagSet fs)
		{
			if ((fs & NumTypeFlagSet.Endless) != 0)
			{
				Number.SetEndless(Result);
				return true;
			}
			else
				return false;
		}

		public bool CheckEndless(NumTypeFlagSet fs)
		{
			if ((fs & NumTypeFlagSet.Endless) != 0)
			{
				this.SetEndless();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Endless is stored as the value 0 with Endless as its only flag, so the numeric getters
		/// read it as 0 and IsNull reports it as not zero.
		/// </summary>
		public static void SetEndless(Number Result)
		{
			Result.Read((long)0);
			Result.typeFlag = NumTypeFlagSet.Endless;
		}

		public void SetEndless()
		{
			this.Read((long)0);
			this.typeFlag = NumTypeFlagSet.Endless;
		}

		// --- FRACTION ---------------

		public static void CutFraction(Number n)
		{
			// Reduces numerator and denominator by their greatest common divisor, found by
			// repeated subtraction on absolute values; signs stay where they were. Example: for
			// 6/4, a=6 and b=4 give a=2, then b=2, then r=2, so the result is 3/2. A zero
			// numerator is skipped. With a zero denominator and a non-zero numerator the loop
			// would subtract 0 forever, which is why SlashFraction checks the denominator before
			// calling.
			if (n.numerator != 0)
			{
				long r = 0;
				long a = Math.Abs(n.numerator);
				long b = Math.Abs(n.denominator);
				do
				{
					if (a == b)
						r = a;
					else
						if (a > b)
							a -= b;
						else
							b -= a;
				} while (r == 0);

				n.numerator /= r;
				n.denominator /= r;
			}
		}

		/// <summary>
		/// Adds when at least one operand is a fraction, and returns false otherwise so Add falls
		/// back to normal arithmetic. Two fractions are cross-multiplied: 1/2 + 1/3 = (1·3 +
		/// 1·2)/(2·3) = 5/6. A whole operand is read through nat (truncated) and scaled by the
		/// denominator: 1/2 + 3 = 7/2. The result is reduced and flagged Fraction only.
		/// </summary>
		public static bool AddFraction(Number Result, Number a, Number b)
		{
			if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					Result.numerator = a.numerator * b.denominator + b.numerator * a.denominator;
					Result.denominator = a.denominator * b.denominator;
				}
				else
				{
					Result.numerator = a.numerator + b.nat * a.denominator;
					Result.denominator = a.denominator;
				}
			}
			else
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				Result.numerator = b.numerator + a.nat * b.denominator;
				Result.denominator = b.denominator;
			}
			else
				return false;

			Number.CutFraction(Result);
			Result.typeFlag = NumTypeFlagSet.Fraction;

			return true;
		}

		/// <summary>
		/// Same scheme as AddFraction for a - b, for example 2 - 1/3 = (2·3 - 1)/3 = 5/3.
		/// </summary>
		public static bool SubFraction(Number Result, Number a, Number b)
		{
			if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					Result.numerator = a.numerator * b.denominator - b.numerator * a.denominator;
					Result.denominator = a.denominator * b.denominator;
				}
				else
				{
					Result.numerator = a.numerator - b.nat * a.denominator;
					Result.denominator = a.denominator;
				}
			}
			else
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				Result.numerator = a.nat * b.denominator - b.numerator;
				Result.denominator = b.denominator;
			}
			else
				return false;

			Number.CutFraction(Result);
			Result.typeFlag = NumTypeFlagSet.Fraction;

			return true;
		}

		/// <summary>
		/// Multiplies numerators and denominators, then reduces: 2/3 · 3/4 = 6/12 = 1/2.
		/// </summary>
		public static bool MulFraction(Number Result, Number a, Number b)
		{
			if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					Result.numerator = a.numerator * b.numerator;
					Result.denominator = a.denominator * b.denominator;
				}
				else
				{
					Result.numerator = a.numerator * b.nat;
					Result.denominator = a.denominator;
				}
			}
			else
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				Result.numerator = b.numerator * a.nat;
				Result.denominator = b.denominator;
			}
			else
				return false;

			Number.CutFraction(Result);
			Result.typeFlag = NumTypeFlagSet.Fraction;

			return true;
		}

		/// <summary>
		/// Divides fractions by cross-multiplying: 1/2 ÷ 3/4 = 4/6 = 2/3. It also turns two whole
		/// numbers into an exact fraction, so 6 / 4 gives 3/2 instead of 1.5. The a.val == a.nat
		/// test rejects non-integers, so 1.5 / 2 returns false and Slash divides normally. A zero
		/// denominator returns false before reduction, which lets Slash produce Endless.
		/// </summary>
		public static bool SlashFraction(Number Result, Number a, Number b)
		{
			if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
				{
					Result.numerator = a.numerator * b.denominator;
					Result.denominator = a.denominator * b.numerator;
				}
				else
				{
					Result.numerator = a.numerator;
					Result.denominator = a.denominator * b.nat;
				}
			}
			else
				if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
			{
				Result.numerator = a.nat * b.denominator;
				Result.denominator = b.numerator;
			}
			else if (a.val == a.nat && b.val == b.nat)
			{
				Result.numerator = a.nat;
				Result.denominator = b.nat;
			}
			else
				return false;

			if (Result.denominator == 0)
				return false;
			Number.CutFraction(Result);
			Result.typeFlag = NumTypeFlagSet.Fraction;

			return true;
		}

		/// <summary>
		/// Adds a and b into this. Field replaces this.list, and the fraction helpers write this,
		/// before the operands are fully read, so any operand that is this is copied first.
		/// </summary>
		public void Add(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			// Field returns false for scalars. The error check stops a failed list operation from
			// falling through to scalar arithmetic on list operands.
			if (!Field(a, b, OpId.oiAdd) && !Error.IsError())
			{
				try
				{
					// With fractions enabled, a fraction result ends the method here, before
					// CheckEndless and before a unit is attached.
					if (Mode.IsFractionEnabled) if (Number.AddFraction(this, a, b)) return;
					if (CheckEndless(this, a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = a.val + b.val;
							break;
						case MathAccuracyMode.Decimal:
							this.dec = a.dec + b.dec;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigAdd(this, a, b);
							break;
					}
					// The unit is derived from both operands' units after the value is stored. An
					// exception anywhere in the block becomes an error message carrying the
					// exception text.
					this.unit = UnitTools.CreateUnit(a, b, OpId.oiAdd);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// b is wrapped through Read(double), so it takes the current mode's form before the
		/// general Add runs.
		/// </summary>
		public void Add(Number a, double b)
		{
			if (this == a) a = new Number(this);
			Number bb = new Number();
			bb.Read(b);
			this.Add(a, bb);
		}

		public void Add(Number a, decimal b)
		{
			if (this == a) a = new Number(this);
			Number bb = new Number();
			bb.Read(b);
			this.Add(a, bb);
		}

		/// <summary>
		/// Computes this = this + a, using a copy of this as the left operand.
		/// </summary>
		public void Add(Number a)
		{
			this.Add(new Number(this), a);
		}

		/// <summary>
		/// Subtraction along the same path as Add, keeping the order a - b in the fraction and
		/// BigNum helpers.
		/// </summary>
		public void Sub(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiSub) && !Error.IsError())
			{
				try
				{
					if (Mode.IsFractionEnabled) if (Number.SubFraction(this, a, b)) return;
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = a.val - b.val;
							break;
						case MathAccuracyMode.Decimal:
							this.dec = a.dec - b.dec;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigSub(this, a, b);
							break;
					}
					this.unit = UnitTools.CreateUnit(a, b, OpId.oiSub);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public void Sub(Number a, double b)
		{
			if (this == a) a = new Number(this);
			Number bb = new Number();
			bb.Read(b);
			this.Sub(a, bb);
		}

		public void Sub(Number a, decimal b)
		{
			if (this == a) a = new Number(this);
			Number bb = new Number();
			bb.Read(b);
			this.Sub(a, bb);
		}

		public void Sub(Number a)
		{
			this.Sub(new Number(this), a);
		}

		/// <summary>
		/// Multiplication along the same path as Add.
		/// </summary>
		public void Mul(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiMul) && !Error.IsError())
			{
				try
				{
					if (Mode.IsFractionEnabled) if (Number.MulFraction(this, a, b)) return;
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = a.val * b.val;
							break;
						case MathAccuracyMode.Decimal:
							this.dec = a.dec * b.dec;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigMul(this, a, b);
							break;
					}
					this.unit = UnitTools.CreateUnit(a, b, OpId.oiMul);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Real division along Add's path. A zero divisor, tested in the mode's form, makes the
		/// result Endless instead of reporting an error, and no unit is attached. With fractions
		/// enabled, two whole numbers first become an exact fraction; see SlashFraction.
		/// </summary>
		public void Slash(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiSlash) && !Error.IsError())
			{
				try
				{
					if (Mode.IsFractionEnabled) if (Number.SlashFraction(this, a, b)) return;
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							if (b.val != 0)
								this.val = a.val / b.val;
							else
							{
								this.SetEndless();
								return;
							}
							break;
						case MathAccuracyMode.Decimal:
							if (b.dec != 0.0M)
								this.dec = a.dec / b.dec;
							else
							{
								this.SetEndless();
								return;
							}
							break;
						case MathAccuracyMode.BigNum:
							if (!b.big.IsZero)
								BigNumber.BigSlash(this, a, b);
							else
							{
								this.SetEndless();
								return;
							}
							break;
					}
					this.unit = UnitTools.CreateUnit(a, b, OpId.oiSlash);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Integer division. In Double and Decimal mode both operands are truncated through nat,
		/// and Math.DivRem truncates the quotient toward zero: 7.9 div 2 gives 3 and -7 div 2 gives
		/// -3. The result is stored as Long. A divisor that truncates to zero, such as 0.5, gives
		/// Endless. Fractions are not considered here.
		/// </summary>
		public void Div(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiDiv) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat != 0)
							{
								long k = 0;
								this.nat = Math.DivRem(a.nat, b.nat, out k);
							}
							else
							{
								this.SetEndless();
								return;
							}
							break;
						case MathAccuracyMode.BigNum:
							if (!b.big.IsZero)
								BigNumber.BigDivRem(this, a, b);
							else
							{
								this.SetEndless();
								return;
							}
							break;
					}

					this.unit = UnitTools.CreateUnit(a, b, OpId.oiDiv);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Remainder of the truncated operands; its sign follows the dividend, so -7 mod 2 gives -1
		/// and 7 mod -2 gives 1. The result is stored as Long, and a zero divisor gives Endless.
		/// </summary>
		public void Mod(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiMod) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat != 0)
							{
								long k = 0;
								Math.DivRem(a.nat, b.nat, out k);
								this.nat = k;
							}
							else
							{
								this.SetEndless();
								return;
							}
							break;
						case MathAccuracyMode.BigNum:
							if (!b.big.IsZero)
								BigNumber.BigMod(this, a, b);
							else
							{
								this.SetEndless();
								return;
							}
							break;
					}
					this.unit = UnitTools.CreateUnit(a, b, OpId.oiMod);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Bitwise AND on the truncated long values, for example 12 and 10 gives 8. No unit is
		/// attached to bit results.
		/// </summary>
		public void AndBit(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiAndBit) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							this.nat = a.nat & b.nat;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigBitAnd(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Bitwise OR on the truncated long values, for example 12 or 10 gives 14.
		/// </summary>
		public void OrBit(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiOrBit) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							this.nat = a.nat | b.nat;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigBitOr(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Bitwise XOR on the truncated long values, for example 12 xor 10 gives 6.
		/// </summary>
		public void XorBit(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiXorBit) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							this.nat = a.nat ^ b.nat;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigBitXOr(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Base-10 logarithm. A zero argument gives Endless rather than an error, and a negative
		/// argument gives NaN from Math.Log. In BigNum mode the logarithm of the mantissa plus the
		/// exponent equals the logarithm of the value: mantissa 12345 with exponent -2 gives 4.0915
		/// - 2 = 2.0915 = log10(123.45). Both branches write through val, so the result is Real.
		/// </summary>
		public void Log10(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLog10))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						switch (Mode.mathMode)
						{
							case MathAccuracyMode.Double:
							case MathAccuracyMode.Decimal:
								this.val = Math.Log(a.val, 10);
								break;
							case MathAccuracyMode.BigNum:
								// C# evaluates left to right, so a.big is read before a.exponent
								// and the exponent used is the one the big getter just refreshed.
								this.val = BigInteger.Log10(a.big) + a.exponent;
								break;
						}
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Also base 10, like Lg and like Log10 outside BigNum mode. A zero argument gives Endless,
		/// and the result is Real.
		/// </summary>
		public void Log(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLog))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val, 10);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public void Lg(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLg))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val, 10);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Base-2 logarithm through Math.Log(x, 2): 8 gives 3 up to double rounding. Zero gives
		/// Endless. Log8 and Log16 below follow the same pattern with bases 8 and 16.
		/// </summary>
		public void Log2(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLog2))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val, 2);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public void Log8(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLog8))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val, 8);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public void Log16(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLog16))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val, 16);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Natural logarithm. Zero gives Endless, and a negative argument gives NaN.
		/// </summary>
		public void Ln(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiLn))
			{
				try
				{
					if (IsNotNull(a))
					{
						if (this.CheckEndless(a.typeFlag)) return;

						this.val = Math.Log(a.val);
					}
					else
						this.SetEndless();
				}

				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// e raised to a through Math.Pow on doubles. Every real argument is valid, so there is no
		/// zero or sign check, and large arguments give PositiveInfinity.
		/// </summary>
		public void Exp(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiExp))
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					this.val = Math.Pow(Math.E, a.val);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		// https://ru.wikipedia.org/wiki/%D0%9F%D0%BE%D0%BA%D0%B0%D0%B7%D0%B0%D1%82%D0%B5%D0%BB%D1%8C%D0%BD%D0%B0%D1%8F_%D1%84%D1%83%D0%BD%D0%BA%D1%86%D0%B8%D1%8F

		public void Power(Number a, Number b)
		{
			// In Double and Decimal mode both operands go through Math.Pow on doubles and the val
			// setter, so a Decimal-mode power is stored as Real. Math.Pow returns NaN for a
			// negative base with a non-integer exponent, for example (-8)^(1/3).
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (!Field(a, b, OpId.oiPower) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							this.val = Math.Pow(a.val, b.val);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigPower(this, a, b);
							break;
					}

					this.unit = UnitTools.CreateUnit(a, b, OpId.oiPower);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Square of a. The unit is built as a·a through the oiMul rule.
		/// </summary>
		public void Sqr(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiSqr) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = a.val * a.val;
							break;
						case MathAccuracyMode.Decimal:
							this.dec = a.dec * a.dec;
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigMul(this, a, a);
							break;
					}
					this.unit = UnitTools.CreateUnit(a, a, OpId.oiMul);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Square root in double. A negative argument gives NaN from Math.Sqrt. Root below computes
		/// the value through Math.Pow(x, 0.5).
		/// </summary>
		public void Sqrt(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiSqrt) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					this.val = Math.Sqrt(a.val);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public void Root(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiRoot) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					this.val = Math.Pow(a.val, 0.5);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Sets bit number b of a, counting from 1: 0 incl 3 gives 1 &lt;&lt; 2 = 4. Bit numbers 1
		/// to 31 are accepted, and anything else reports e423; a is cast to int before the OR. A
		/// list b is rejected and reported at b.col + 1. A list a is processed element by element
		/// without going through Field.
		/// </summary>
		public void Incl(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				Error.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box); // no array!
			else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.CreateList(a.list.Length);
				for (int i = 0; i < a.list.Length; i++)
					this.list[i].Incl(a.list[i], b);
			}
			else
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat > 0 && b.nat < 32)
								this.nat = (int)a.nat | (1 << ((int)b.nat - 1));
							else
								Error.UseErrorPos(EN.e423);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigInclude(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Token-based entry. The first two tokens are cast to Number and must both be present;
		/// otherwise e155 is reported and false returned.
		/// </summary>
		public bool Incl(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (a != null && b != null)
				this.Incl(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clears bit number b of a, counting from 1: 7 excl 2 computes k = 2 and gives 7 &amp; ~2
		/// = 5. Range and list rules match Incl, but here a keeps its full long width.
		/// </summary>
		public void Excl(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				Error.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box); // no array!
			else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.CreateList(a.list.Length);
				for (int i = 0; i < a.list.Length; i++)
					this.list[i].Excl(a.list[i], b);
			}
			else
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat > 0 && b.nat < 32)
							{
								long k = (1 << ((int)b.nat - 1));
								this.nat = a.nat & ~k;
							}
							else
								Error.UseErrorPos(EN.e423);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigExclude(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public bool Excl(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (a != null && b != null)
				this.Excl(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shifts the int-cast value of a left by b places, with b from 0 to 30: 3 shl 4 gives 48.
		/// The shift runs in 32-bit int arithmetic, and the result is then stored as a long.
		/// </summary>
		public void ShiftLeft(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				Error.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box); // no array!
			else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.CreateList(a.list.Length);
				for (int i = 0; i < a.list.Length; i++)
					this.list[i].ShiftLeft(a.list[i], b);
			}
			else
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat >= 0 && b.nat < 31)
								this.nat = (int)a.nat << (int)b.nat;
							else
								Error.UseErrorPos(EN.e423);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigShiftLeft(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Token wrapper like Incl(Token[]): both tokens must be present, otherwise e155 is
		/// reported and false returned. Shr below works the same way.
		/// </summary>
		public bool Shl(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (a != null && b != null)
				this.ShiftLeft(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Arithmetic right shift on the int-cast value, so the sign is kept: -8 shr 1 gives -4,
		/// and 9 shr 2 gives 2.
		/// </summary>
		public void ShiftRight(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if ((b.typeFlag & NumTypeFlagSet.List) != 0)
				Error.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box); // no array!
			else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.CreateList(a.list.Length);
				for (int i = 0; i < a.list.Length; i++)
					this.list[i].ShiftRight(a.list[i], b);
			}
			else
			{
				try
				{
					if (this.CheckEndless(a.typeFlag | b.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
						case MathAccuracyMode.Decimal:
							if (b.nat >= 0 && b.nat < 31)
								this.nat = (int)a.nat >> (int)b.nat;
							else
								Error.UseErrorPos(EN.e423);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigShiftRight(this, a, b);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		public bool Shr(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (a != null && b != null)
				this.ShiftRight(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Bitwise complement of the truncated integer part, ~n = -n - 1: Not 5 gives -6, and Not
		/// 2.7 gives -3. In BigNum mode the complement is taken of the truncated mantissa, and a's
		/// exponent is copied back.
		/// </summary>
		public void Not(Number a) // math
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiNot))
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = ~(int)Math.Truncate(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = (decimal)~(int)Math.Truncate(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							this.big = ~(BigNumber.BigTrunc(a.big, a.exponent));
							this.exponent = a.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Drops the fractional part toward zero: 2.7 gives 2 and -2.7 gives -2.
		/// </summary>
		public void Trunc(Number a) // math
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiTrunc) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Truncate(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Truncate(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							this.big = BigNumber.BigTrunc(a.big, a.exponent);
							this.exponent = a.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Absolute value in the current mode. The BigNum branch takes the mantissa's absolute
		/// value and keeps a's exponent.
		/// </summary>
		public void Abs(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiAbs) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Abs(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Abs(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							this.big = BigInteger.Abs(a.big);
							this.exponent = a.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Whole-number part toward zero, chosen by sign: Floor for non-negative and Ceiling for
		/// negative values, so -2.7 gives -2 as Trunc does. The BigNum branch assigns only big, so
		/// exponent stays at the 0 left by the setter's Clear.
		/// </summary>
		public void Int(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiInt) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							if (a.val >= 0)
								this.val = Math.Floor(a.val);
							else
								this.val = Math.Ceiling(a.val);
							break;
						case MathAccuracyMode.Decimal:
							if (a.dec >= 0)
								this.dec = Math.Floor(a.dec);
							else
								this.dec = Math.Ceiling(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							this.big = BigNumber.BigTrunc(a.big, a.exponent);
							return;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Fractional part with the sign of a: 2.75 gives 0.75 and -2.75 gives -0.75.
		/// </summary>
		public void Frac(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiFrac) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = a.val - Math.Truncate(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = a.dec - Math.Truncate(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigFrac(this, a);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Largest whole number not above a: 2.9 gives 2 and -2.1 gives -3.
		/// </summary>
		public void Floor(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiFloor) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Floor(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Floor(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigFloor(this, a);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}
		/// <summary>
		/// Smallest whole number not below a: 2.1 gives 3 and -2.9 gives -2.
		/// </summary>
		public void Ceil(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiCeil) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Ceiling(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Ceiling(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigCeil(this, a);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Math.Round with no mode argument rounds halves to even: 2.5 gives 2, 3.5 gives 4 and
		/// -2.5 gives -2. The roundMode field is not consulted here.
		/// </summary>
		public void Round(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiRound) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Round(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Round(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							BigNumber.BigRound(this, a);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Random whole number from 0 up to, but not including, the int-cast nat of a, drawn from
		/// the shared Global.random. Rnd 6 yields 0 to 5, and Rnd 0 and Rnd 1 both yield 0. A
		/// negative bound throws in Random.Next, and the exception is reported as an error.
		/// </summary>
		public void Rnd(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiRnd) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Global.random.Next((int)a.nat);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = (decimal)Global.random.Next((int)a.nat);
							break;
						case MathAccuracyMode.BigNum:
							this.big = Global.random.Next((int)a.nat);
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Chooses its branch by the current kind of this, not of a. For a list this, a must be a
		/// flat list. Each element is drawn with Rnd below m, the larger of a's last index and a's
		/// maximum, and redrawn until it differs from every earlier element. Example: a = [5,9,2]
		/// gives m = max(2, 9) = 9 and three distinct values from 0 to 8. A Real or Decimal this
		/// takes one Rnd of a, and a string this only draws when a is 0.
		/// </summary>
		public void URnd(Number a) // math
		{
			if (this == a) a = new Number(this);

			long m = 0;
			long i, j;
			Number n = new Number();
			bool c;
			Number d;
			if ((this.typeFlag & NumTypeFlagSet.List) != 0)
			{
				if (a.list[0].list == null)
				{
					n = new Number();
					n.Max(a);
					m = Math.Max(a.list.Length - 1, n.nat);
					this.Clear();
					this.CreateList(a.list.Length);
					for (i = 0; i < a.list.Length; i++)
					{
						c = false;
						while (!c)
						{
							n.Read(m);
							this.list[i].Rnd(n);
							c = true;

							for (j = 0; j < i; j++)
								if (FEqual(this.list[j], this.list[i]))
									c = false;
						}
					}
					n = null;
				}
				else
					Error.UseErrorPos(EN.e189);
			}
			else
				if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
				this.Rnd(a);
			else
					if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
				this.Rnd(a);
			else
						if ((this.typeFlag & NumTypeFlagSet.tfString) != 0)
				if (a.val == 0)
				{
					d = new Number();
					d.Read(a.val);
					this.Rnd(d);
					d = null;
				}
		}

		/// <summary>
		/// Gives -1, 0 or 1 by the sign of a. BigNum mode uses the mantissa's sign and sets
		/// exponent to 0.
		/// </summary>
		public void Sign(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiSign) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = Math.Sign(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = Math.Sign(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							this.big = a.big.Sign;
							this.exponent = 0;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Degrees to radians in the current mode, so 180 gives π. The BigNum branch computes in
		/// double and converts the result with BigNumber.DoubleToInfinity.
		/// </summary>
		public void Rad(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiRad) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = this.DegreeToRadian(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = this.DegreeToRadian(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							Number n = BigNumber.DoubleToInfinity(DegreeToRadian(a.val));
							this.big = n.big;
							this.exponent = n.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Radians to degrees, so π gives 180. The BigNum branch goes through double as in Rad.
		/// </summary>
		public void Deg(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiDeg) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = this.RadianToDegree(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = this.RadianToDegree(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							Number n = BigNumber.DoubleToInfinity(RadianToDegree(a.val));
							this.big = n.big;
							this.exponent = n.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Radians to gradians, so π gives 200. The BigNum branch goes through double as in Rad.
		/// </summary>
		public void Gon(Number a)
		{
			if (!Field(a, OpId.oiGon) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					switch (Mode.mathMode)
					{
						case MathAccuracyMode.Double:
							this.val = this.RadianToGradian(a.val);
							break;
						case MathAccuracyMode.Decimal:
							this.dec = this.RadianToGradian(a.dec);
							break;
						case MathAccuracyMode.BigNum:
							Number n = BigNumber.DoubleToInfinity(RadianToGradian(a.val));
							this.big = n.big;
							this.exponent = n.exponent;
							break;
					}
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Computes angle · π / 180, so 90 gives π/2, about 1.5708.
		/// </summary>
		public double DegreeToRadian(double angle)
		{
			return Math.PI * angle / 180.0;
		}

		public double RadianToDegree(double angle)
		{
			return angle * (180.0 / Math.PI);
		}

		/// <summary>
		/// Computes angle · 200 / π, since half a turn is 200 gradians.
		/// </summary>
		public double RadianToGradian(double angle)
		{
			return angle * (200 / Math.PI);
		}

		/// <summary>
		/// The decimal overloads multiply by decimal literals, so the arithmetic stays in decimal
		/// without a round trip through double.
		/// </summary>
		public decimal DegreeToRadian(decimal angle)
		{
			return 3.14159265358979M * angle / 180.0M;
		}

		public decimal RadianToDegree(decimal angle)
		{
			return angle * 57.29577951308237993927443245M;
		}

		public decimal RadianToGradian(decimal angle)
		{
			return angle * 63.661977236758199932527147167M;
		}

		/// <summary>
		/// Converts the argument to radians according to Mode.triMode before calling Math.Sin.
		/// Gradians become degrees through the factor 0.9, since 400 gradians make 360 degrees, so
		/// 100 gradians becomes 90 degrees and the sine is 1. The result is stored through
		/// Read(double) in the mode's form. Floating-point residue remains: sin 180° gives about
		/// 1.2e-16, not 0.
		/// </summary>
		public void Sin(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiSin))
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
						d = this.DegreeToRadian(d);
					else
						if (Mode.triMode == TriMode.gradian)
					{
						d *= 0.9;
						d = this.DegreeToRadian(d);
					}

					double r = Math.Sin(d);
					this.Read(r);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Applies the same angle-mode conversion to the argument of Math.Sinh, so in degree mode
		/// Sinh 1 computes sinh(π/180).
		/// </summary>
		public void Sinh(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiSinh))
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
						d = this.DegreeToRadian(d);
					else
						if (Mode.triMode == TriMode.gradian)
					{
						d *= 0.9;
						d = this.DegreeToRadian(d);
					}
					this.Read(Math.Sinh(d));
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Returns exact values at quarter turns. In degree mode ±90 gives 0, 0 gives 1 and 180
		/// gives -1; in gradian mode ±100, 0 and 200 do the same. Without these cases Math.Cos(π/2)
		/// would yield about 6.1e-17 instead of 0. Other angles are converted as in Sin, and radian
		/// input is passed through unchanged.
		/// </summary>
		public void Cos(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiCos) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
					{
						if (Math.Abs(d) == 90)
						{
							this.Read(0);
							return;
						}
						else
							if (d == 0 || d == 180)
						{
							this.Read(d == 0 ? 1 : -1);
							return;
						}
						else
							d = this.DegreeToRadian(d);
					}
					else // Gradians
						if (Mode.triMode == TriMode.gradian)
					{
						if (Math.Abs(d) == 100)
						{
							this.Read(0);
							return;
						}
						else
							if (d == 0 || d == 200)
						{
							this.Read(d == 0 ? 1 : -1);
							return;
						}
						else
						{
							d *= 0.9;
							d = this.DegreeToRadian(d);
						}
					}
					this.Read(Math.Cos(d));
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Hyperbolic cosine of the angle after the same mode conversion as Sin.
		/// </summary>
		public void Cosh(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiCosh) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
						d = this.DegreeToRadian(d);
					else
					{
						if (Mode.triMode == TriMode.gradian)
						{
							d *= 0.9;
							d = this.DegreeToRadian(d);
						}
					}
					this.Read(Math.Cosh(d));
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Accepts only arguments from -1 to 1; outside that range e113 is reported and this is
		/// left unchanged. The radian result is converted to the angle mode afterwards, dividing
		/// degrees by 0.9 for gradians: ArcSin 1 gives 90 in degree mode and 100 in gradian mode.
		/// </summary>
		public void ArcSin(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.ArcSin) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (d <= 1 && d >= -1)
					{
						d = Math.Asin(d);

						if (Mode.triMode == TriMode.degrees)
							d = this.RadianToDegree(d);
						else
							if (Mode.triMode == TriMode.gradian)
						{
							d = this.RadianToDegree(d);
							d /= 0.9;
						}
						this.Read(d);
					}
					else
						Error.UseErrorPos(EN.e113);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Same domain check and conversion as ArcSin. ArcCos 0 gives 90 degrees or 100 gradians,
		/// and ArcCos -1 gives 180 or 200.
		/// </summary>
		public void ArcCos(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiArcCos) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (d <= 1 && d >= -1)
					{
						d = Math.Acos(d);
						if (Mode.triMode == TriMode.degrees)
							d = this.RadianToDegree(d);
						else
							if (Mode.triMode == TriMode.gradian)
						{
							d = this.RadianToDegree(d);
							d /= 0.9;
						}
						this.Read(d);
					}
					else
						Error.UseErrorPos(EN.e113);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Math.Atan2(d, 1) equals the ordinary arctangent, so results lie between -90 and 90
		/// degrees, and any input is accepted. ArcTan 1 gives 45 degrees or 50 gradians.
		/// </summary>
		public void ArcTan(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiArcTan) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;
					d = Math.Atan2(d, 1.0);

					if (Mode.triMode == TriMode.degrees)
						d = this.RadianToDegree(d);
					else
						if (Mode.triMode == TriMode.gradian)
					{
						d = this.RadianToDegree(d);
						d /= 0.9;
					}
					this.Read(d);
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Angle conversion as in Sin, then Math.Tan. At 90 degrees the radian value is not exactly
		/// π/2, so a very large finite number comes back rather than Endless.
		/// </summary>
		public void Tan(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiTan) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
						d = this.DegreeToRadian(d);
					else
						if (Mode.triMode == TriMode.gradian)
					{
						d *= 0.9;
						d = this.DegreeToRadian(d);
					}
					this.Read(Math.Tan(d));
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Hyperbolic tangent of the angle after the same mode conversion as Sin.
		/// </summary>
		public void Tanh(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiTanh) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (Mode.triMode == TriMode.degrees)
						d = this.DegreeToRadian(d);
					else
						if (Mode.triMode == TriMode.gradian)
					{
						d *= 0.9;
						d = this.DegreeToRadian(d);
					}
					this.Read(Math.Tanh(d));
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Computes 1 / tan of the converted angle. A zero argument gives Endless without calling
		/// Math.Tan; the test uses the unconverted value, which is zero in every angle mode. Cot 45
		/// in degree mode gives 1 up to rounding.
		/// </summary>
		public void Cot(Number a)
		{
			if (this == a) a = new Number(this);

			if (!Field(a, OpId.oiCot) && !Error.IsError())
			{
				try
				{
					if (this.CheckEndless(a.typeFlag)) return;

					double d = a.val;

					if (!Number.IsNull(d))
					{
						if (Mode.triMode == TriMode.degrees)
							d = this.DegreeToRadian(d);
						else
							if (Mode.triMode == TriMode.gradian)
						{
							d *= 0.9;
							d = this.DegreeToRadian(d);
						}
						d = 1 / Math.Tan(d);
						this.Read(d);
					}
					else
						this.SetEndless();
				}
				catch (Exception e)
				{
					Error.UseErrorTextPos(e.Message);
				}
			}
		}

		/// <summary>
		/// Adds every leaf of a list, however deeply nested, starting from 0 in the current mode; a
		/// non-list is simply copied. An empty list sums to 0, and the first error stops the walk.
		/// </summary>
		public void Sum(Number a)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.Clear();
				this.Read(0);
				this.Sum_(a);
			}
			else
				this.Read(a);
		}

		/// <summary>
		/// Recursive walk for Sum. Nested lists are entered as they are met, and each leaf is added
		/// through Add(Number), so units and fraction rules apply as they do in Add.
		/// </summary>
		private void Sum_(Number a)
		{
			for (long i = 0; i < a.list.Length; i++)
			{
				if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
					this.Sum_(a.list[i]);
				else
				{
					this.Add(a.list[i]);
				}
				if (Error.IsError())
					return;
			}
		}

		/// <summary>
		/// Copies the first leaf of a nested list by following list[0] at each level. Min and Max
		/// use it as their starting value.
		/// </summary>
		public void ReadListVal(Number a)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
				ReadListVal(a.list[0]);
			else
				Read(a);
		}

		/// <summary>
		/// Replaces the current value with any leaf that Compare finds smaller, walking nested
		/// lists recursively and stopping at the first error.
		/// </summary>
		public void Min_(Number a)
		{
			for (long i = 0; i < a.list.Length; i++)
			{
				if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
					this.Min_(a.list[i]);
				else
					if (AGreaterB(this, a.list[i]))
					this.Read(a.list[i]);

				if (Error.IsError())
					return;
			}
		}

		/// <summary>
		/// Smallest leaf of a list, or a copy of a scalar. Example: [[4,2],[7]] starts at 4 and
		/// ends at 2.
		/// </summary>
		public void Min(Number a)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.Clear();
				this.ReadListVal(a);
				this.Min_(a);
			}
			else
				this.Read(a);
		}

		private void Max_(Number a)
		{
			for (long i = 0; i < a.list.Length; i++)
			{
				if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
					this.Max_(a.list[i]);
				else
					if (ALessB(this, a.list[i]))
					this.Read(a.list[i]);
				if (Error.IsError()) return;
			}
		}

		/// <summary>
		/// Largest leaf of a list, found the same way as Min; [[4,2],[7]] gives 7.
		/// </summary>
		public void Max(Number a)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.Clear();
				this.ReadListVal(a);
				this.Max_(a);
			}
			else
				this.Read(a);
		}

		// - Comparisons - 

		public static int Compare(Number a, Number b)
		{
			// Three-way comparison behind every ordering in this class. Two strings are compared
			// with string.CompareTo, which is culture-sensitive and may return any negative or
			// positive number. Otherwise both sides are read in the current math mode, so a string
			// against a number is converted through val or dec, and the result is -1, 0 or 1.
			// BigNum mode compares the big values returned by the getter.
			int r = 0;
			if ((a.typeFlag & NumTypeFlagSet.tfString) != 0 && (b.typeFlag & NumTypeFlagSet.tfString) != 0)
				r = a.text.CompareTo(b.text);
			else
				if (Mode.mathMode == MathAccuracyMode.Decimal)
			{
				if (a.dec > b.dec) r = 1;
				if (a.dec < b.dec) r = -1;
			}
			else
					if (Mode.mathMode == MathAccuracyMode.Double)
			{
				if (a.val > b.val) r = 1;
				if (a.val < b.val) r = -1;
			}
			else
						if (Mode.mathMode == MathAccuracyMode.BigNum)
				r = BigInteger.Compare(a.big, b.big);

			return r;
		}

		public static bool AGreaterB(Number a, Number b)
		{
			return Number.Compare(a, b) > 0;
		}

		public static bool ALessB(Number a, Number b)
		{
			return Number.Compare(a, b) < 0;
		}

		public static bool AGreaterEqualB(Number a, Number b)
		{
			return Compare(a, b) >= 0;
		}

		public static bool ALessEqualB(Number a, Number b)
		{
			return Number.Compare(a, b) <= 0;
		}

		public static bool FEqual(Number a, Number b)
		{
			return Number.Compare(a, b) == 0;
		}

		public static bool FNotEqual(Number a, Number b)
		{
			return Number.Compare(a, b) != 0;
		}

		/// <summary>
		/// Comparison results are 1 or 0 written through Read(long), so they carry the mode's flag
		/// plus Boolean, for example Real|Boolean in Double mode. GetPairType still sees the
		/// Boolean bit, which AndBool, OrBool and XorBool require.
		/// </summary>
		public void Equal(Number a, Number b)
		{
			if (Number.Compare(a, b) == 0)
				this.Read((long)1);
			else
				this.Read((long)0);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		public void NotEqual(Number a, Number b)
		{
			if (Number.Compare(a, b) == 0)
				this.Read((long)0);
			else
				this.Read((long)1);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		public void GreaterThan(Number a, Number b)
		{
			if (Number.Compare(a, b) > 0)
				this.Read((long)1);
			else
				this.Read((long)0);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		public void LessThan(Number a, Number b)
		{
			if (Number.Compare(a, b) < 0)
				this.Read((long)1);
			else
				this.Read((long)0);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		public void GreaterEqual(Number a, Number b)
		{
			if (!(Number.Compare(a, b) < 0))
				this.Read((long)1);
			else
				this.Read((long)0);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		public void LessEqual(Number a, Number b)
		{
			if (!(Number.Compare(a, b) > 0))
				this.Read((long)1);
			else
				this.Read((long)0);

			this.typeFlag |= NumTypeFlagSet.Boolean;
		}

		/// <summary>
		/// Counts leaves recursively by incrementing dec, which stores this again as Decimal at
		/// every step.
		/// </summary>
		private void Count_(Number a)
		{
			for (long i = 0; i < a.list.Length; i++)
			{
				if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
					this.Count_(a.list[i]);
				else
					this.dec++;
			}
		}

		/// <summary>
		/// Number of leaves in a nested list, so [[1,2],[3]] gives 3, or 1 for a scalar. For a
		/// non-empty list the count is Decimal whatever the math mode, because Count_ writes
		/// through dec.
		/// </summary>
		public void Count(Number a) 
		{
			if (this == a) a = new Number(this);

			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.Clear();
				this.Read(0);
				this.Count_(a);
			}
			else
				Read(1);
		}

		/// <summary>
		/// Gives lg + 1 for a list that carries the Index flag, so a stored 0 reads as 1. A
		/// non-list reports e490, and a list without the flag reports e491.
		/// </summary>
		public void Index(Number a)
		{
			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				if ((a.typeFlag & NumTypeFlagSet.Index) != 0)
				{
					this.Read(a.nat + 1);
				}
				else
					Error.UseErrorPos(EN.e491);
			}
			else
				Error.UseErrorPos(EN.e490);
		}

		/// <summary>
		/// Stores the nesting depth of a, as found by GetDimensions.
		/// </summary>
		public void Dim(Number a)
		{
			if (this == a) a = new Number(this);

			this.Read(a.GetDimensions());
		}

		/// <summary>
		/// Depth of nesting, found by following list[0] downward: a scalar gives 0, [1,2] gives 1
		/// and [[1,2],[3,4]] gives 2. It starts from a deep copy of this, so it costs a full copy
		/// of the list.
		/// </summary>
		public long GetDimensions()
		{
			Number t = new Number(this);
			long i = 0;
			while (t.list != null)
			{
				t = t.list[0];
				++i;
			}
			return i;
		}

		/// <summary>
		/// Length of the first row, taken as the column count of the whole matrix. A value without
		/// a list reports e159 and gives 0.
		/// </summary>
		private static long Cols_(Number a)
		{
			long i = 0;

			if (a.list != null)
				i = a.list[0].list.Length;
			else
				Error.UseErrorPos(EN.e159);

			return i;
		}

		public void Cols(Number a)
		{
			if (this == a) a = new Number(this);

			this.Read(Cols_(a));
		}

		/// <summary>
		/// Stores the number of top-level elements, i.e. the rows of a matrix.
		/// </summary>
		public void Rows(Number a)
		{
			if (this == a) a = new Number(this);

			this.Read((long)a.list.Length);
		}

		public static long Rows_(Number a)
		{
			return a.list.Length;
		}

		/// <summary>
		/// Turns a flat six-element list of year, month, day, hour, minute and second into DateTime
		/// ticks, the 100-nanosecond count DateTime uses, stored through Read(long) in the current
		/// mode. A scalar 0 gives the current local time, and any other shape reports e218.
		/// Out-of-range parts make the DateTime constructor throw, and that exception is not caught
		/// here.
		/// </summary>
		public void DTime(Number a) // 2012, 10, 4, 23, 7, 55
		{
			if (this == a) a = new Number(this);

			long i = a.GetDimensions();
			if ((i == 1) && (a.list.Length == 6))
			{
				DateTime dt = new DateTime((int)a.list[0].nat, (int)a.list[1].nat, (int)a.list[2].val, (int)a.list[3].val, (int)a.list[4].val, (int)a.list[5].val);
				this.Read(dt.Ticks);
			}
			else
			if ((i == 0) && (a.val == 0))
			{
				DateTime dt = DateTime.Now;
				this.Read(dt.Ticks);
			}
			else
				Error.UseErrorPos(EN.e218);
		}

		/// <summary>
		/// Reverse of DTime: ticks from a.nat become a six-element list of year, month, day, hour,
		/// minute and second, and 0 yields the current local time. Parts smaller than a second are
		/// dropped.
		/// </summary>
		public void DTimeF(Number a)  // reverse
		{
			if (this == a) a = new Number(this);

			DateTime dt = new DateTime();

			if (a.nat == 0)
			{
				dt = DateTime.Now;
			}
			else
			dt = new DateTime(a.nat);

			this.CreateList(6);

			this.list[0].Read(dt.Year);
			this.list[1].Read(dt.Month);
			this.list[2].Read(dt.Day);
			this.list[3].Read(dt.Hour);
			this.list[4].Read(dt.Minute);
			this.list[5].Read(dt.Second);
		}

		/// <summary>
		/// The alias copies happen before the null test, so a missing token still reaches the e155
		/// branch.
		/// </summary>
		public bool Join(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (a != null && b != null)
				this.Join(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);

				return false;
			}
			return true;
		}

		/// <summary>
		/// Concatenates lists by shape. Two flat lists become a two-row matrix; a matrix and a flat
		/// list get that list as a last or first row; two matrices are stacked. Shorter rows are
		/// padded with zeros. An operand without a list reports e175, and deeper nesting reports
		/// e166 inside the helpers.
		/// </summary>
		public void Join(Number a, Number b)
		{
			this.Clear();
			if ((a.list == null) || (b.list == null))
				Error.UseErrorPos(EN.e175);
			else
			{
				if ((a.list[0].list == null) && (b.list[0].list == null))
					this.Join11(a, b);
				else
					if ((a.list[0].list != null) && (b.list[0].list == null))
					this.Join21(a, b);
				else
						if ((a.list[0].list == null) && (b.list[0].list != null))
					this.Join12(a, b);
				else
							if ((a.list[0].list != null) && (b.list[0].list != null))
					this.Join22(a, b);
				else
								Error.UseErrorPos(EN.e166);
			}
		}

		/// <summary>
		/// Builds a two-row matrix from two flat lists and pads the shorter one with zeros to the
		/// longer length: [1,2,3] and [4] give [[1,2,3],[4,0,0]].
		/// </summary>
		private void Join11(Number a, Number b)
		{
			long i = a.list.Length;
			long j = b.list.Length;
			long k = Math.Max(i, j);

			this.list = new Number[2];
			this.list[0] = new Number();
			this.list[1] = new Number();
			this.list[0].Read(a);
			this.list[1].Read(b);
			this.typeFlag = NumTypeFlagSet.List;

			if (i < k)
			{
				this.list[0].SetLength(k);
				for (long n = i; n < k; n++)
				{
					this.list[0].list[n] = new Number();
					this.list[0].list[n].Read(0.0);
				}
			}
			else
				if (j < k)
			{
				this.list[1].SetLength(k);
				for (long n = j; n < k; n++)
				{
					this.list[1].list[n] = new Number();
					this.list[1].list[n].Read(0);
				}
			}
		}

		/// <summary>
		/// Appends flat list b as the last row of matrix a, with the width of a's first row
		/// standing for every row. If b is longer, a's rows are padded with zeros; if b is shorter,
		/// b is padded. Example: [[1,2],[3,4]] and [5,6,7] give [[1,2,0],[3,4,0],[5,6,7]]. a must
		/// be exactly two levels deep, otherwise e166 is reported.
		/// </summary>
		private void Join21(Number a, Number b)
		{
			if (a.list[0].list[0].list == null)
			{
				this.list = new Number[a.list.Length + 1];

				for (long i = 0; i < (long)a.list.Length; i++)
				{
					this.list[i] = new Number();
					if (b.list.Length > a.list[0].list.Length)
					{
						this.list[i].Read(a.list[i]);
						this.list[i].SetLength((long)b.list.Length);
						for (long j = a.list[0].list.Length; j < b.list.Length; j++)
						{
							this.list[i].list[j] = new Number();
							this.list[i].list[j].Read(0);
						}
					}
					else
						this.list[i].Read(a.list[i]);
				}
				this.list[this.list.Length - 1] = new Number();
				this.list[this.list.Length - 1].Read(b);
				this.typeFlag = NumTypeFlagSet.List;

				if (b.list.Length < a.list[0].list.Length)
				{
					this.list[this.list.Length - 1].SetLength(a.list[0].list.Length);
					for (long j = b.list.Length; j < a.list[0].list.Length; j++)
					{
						this.list[this.list.Length - 1].list[j] = new Number();
						this.list[this.list.Length - 1].list[j].Read(0);
					}
				}
			}
			else
				Error.UseErrorPos(EN.e166);
		}

		/// <summary>
		/// Prepends flat list a as the first row of matrix b, padding as Join21 does: [1] and
		/// [[2,3]] give [[1,0],[2,3]].
		/// </summary>
		private void Join12(Number a, Number b)
		{
			if (b.list[0].list[0].list == null)
			{
				this.list = new Number[b.list.Length + 1];
				this.list[0] = new Number();
				this.list[0].Read(a);
				this.typeFlag = NumTypeFlagSet.List;
				if (a.list.Length < b.list[0].list.Length)
				{
					this.list[0].SetLength(b.list[0].list.Length);
					for (long i = a.list.Length; i < b.list[0].list.Length; i++)
					{
						this.list[0].list[i] = new Number();
						this.list[0].list[i].Read(0);
					}
				}

				// The rows of b move down by one place, so the loop runs up to b.list.Length
				// inclusive and reads b.list[i - 1].
				for (long i = 1; i <= b.list.Length; i++)
				{
					this.list[i] = new Number();
					if (b.list[0].list.Length < a.list.Length)
					{
						this.list[i].Read(b.list[i - 1]);
						this.list[i].SetLength(a.list.Length);
						for (long j = b.list[0].list.Length; j < a.list.Length; j++)
						{
							this.list[i].list[j] = new Number();
							this.list[i].list[j].Read(0);
						}
					}
					else
						this.list[i].Read(b.list[i - 1]);
				}
			}
			else
			{
				Error.UseErrorPos(EN.e166);
			}
		}

		/// <summary>
		/// Stacks the rows of matrix a above the rows of matrix b; both must be exactly two levels
		/// deep. The narrower side is padded with zeros to the first-row width of the other: a 2x2
		/// a over a 1x3 b gives a 3x3 matrix whose first two rows end in 0.
		/// </summary>
		private void Join22(Number a, Number b)
		{
			if ((a.list[0].list[0].list == null) && (b.list[0].list[0].list == null))
			{
				long i = a.list.Length;
				long j = b.list.Length;
				this.list = new Number[i + j];
				this.typeFlag = NumTypeFlagSet.List;

				for (long k = 0; k < a.list.Length; k++)
				{
					this.list[k] = new Number();
					this.list[k].Read(a.list[k]);
				}

				for (long k = i; k < this.list.Length; k++)
				{
					this.list[k] = new Number();
					this.list[k].Read(b.list[k - i]);
				}

				if (a.list[0].list.Length < b.list[0].list.Length)
				{
					for (long k = 0; k < a.list.Length; k++)
					{
						this.list[k].SetLength(b.list[0].list.Length);
						// Padding starts at each row's own length, so ragged rows of a are also
						// filled up to b's width.
						for (long n = a.list[k].list.Length; n < b.list[0].list.Length; n++)
						{
							this.list[k].list[n] = new Number();
							this.list[k].list[n].Read(0);
						}
					}
				}
				if (a.list[0].list.Length > b.list[0].list.Length)
				{
					for (long k = a.list.Length; k < this.list.Length; k++)
					{
						this.list[k].SetLength(a.list[0].list.Length);
						for (long n = b.list[0].list.Length; n < a.list[0].list.Length; n++)
						{
							this.list[k].list[n] = new Number();
							this.list[k].list[n].Read(0);
						}
					}
				}
			}
			else
				Error.UseErrorPos(EN.e166);
		}

		/// <summary>
		/// Builds a list shaped like a in which every leaf is a copy of b, recursing into nested
		/// rows; a scalar a simply yields a copy of b. Example: a = [[0,0],[0,0,0]] and b = 7 give
		/// [[7,7],[7,7,7]].
		/// </summary>
		public void Fill(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (a.list != null)
			{
				this.Clear();
				this.CreateList(a.list.Length);
				if (a.list[0].list == null)
				{
					for (long i = 0; i < this.list.Length; i++)
					{
						this.list[i].Read(b);
					}
				}
				else
				{
					for (long i = 0; i < a.list.Length; i++)
					{
						this.list[i].Fill(a.list[i], b);
					}
				}
			}
			else
				this.Read(b);
		}

		public bool Fill(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (a != null && b != null)
				this.Fill(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);

				return false;
			}
			return true;
		}

		/// <summary>
		/// Works like Fill, but a flat list b is repeated as a pattern over each flat row: a of
		/// length 5 with b = [1,2] gives [1,2,1,2,1]. A scalar b fills every position, and a nested
		/// b reports e198.
		/// </summary>
		public void Patt(Number a, Number b)
		{
			if (a.list != null)
			{
				this.Clear();
				this.CreateList(a.list.Length);

				if (a.list[0].list == null)
				{
					if (b.list == null)
					{
						for (long i = 0; i < this.list.Length; i++)
							this.list[i].Read(b);
					}
					else
					{
						if (b.list[0].list == null)
						{
							long j = 0;
							for (long i = 0; i < this.list.Length; i++)
							{
								this.list[i].Read(b.list[j]);
								j++;
								if (j > b.list.Length - 1) j = 0;
							}
						}
						else
						{
							Error.UseErrorPos(EN.e198);
						}
					}
				}
				else
				{
					for (long i = 0; i < a.list.Length; i++)
						this.list[i].Patt(a.list[i], b);
				}
			}
			else
			{
				this.Read(b);
			}
		}

		public bool Patt(Token[] n)
		{
			Number a = (Number)n[0];
			Number b = (Number)n[1];

			if (a != null && b != null)
				this.Patt(a, b);
			else
			{
				Error.UseErrorPos(EN.e155);

				return false;
			}
			return true;
		}

		/// <summary>
		/// Determinant of a 2x2 or 3x3 matrix by direct expansion (Sarrus' rule for 3x3), computed
		/// in decimal in Decimal mode and in double otherwise, BigNum mode included. Example:
		/// [[1,2],[3,4]] gives 1·4 - 3·2 = -2. Squareness is judged from the row count and the
		/// first row's length. Other square sizes report e195, and a non-square or non-matrix input
		/// reports e195 and also stores 0.
		/// </summary>
		public void Det(Number a)
		{
			if (this == a) a = new Number(this);

			if (a.GetDimensions() == 2 && Rows_(a) == Cols_(a))
			{
				if (Mode.mathMode == MathAccuracyMode.Decimal)
				{
					decimal a_, b_;

					if (Rows_(a) == 2)
					{
						a_ = a.list[0].list[0].dec * a.list[1].list[1].dec;
						b_ = a.list[1].list[0].dec * a.list[0].list[1].dec;
						Read(a_ - b_);
					}
					else
						if (Rows_(a) == 3)
					{
						a_ = a.list[0].list[0].dec * a.list[1].list[1].dec * a.list[2].list[2].dec;
						b_ = a.list[0].list[1].dec * a.list[1].list[2].dec * a.list[2].list[0].dec;
						decimal c_ = a.list[0].list[2].dec * a.list[1].list[0].dec * a.list[2].list[1].dec;
						decimal d_ = a.list[0].list[2].dec * a.list[1].list[1].dec * a.list[2].list[0].dec;
						decimal e_ = a.list[0].list[1].dec * a.list[1].list[0].dec * a.list[2].list[2].dec;
						decimal f_ = a.list[0].list[0].dec * a.list[1].list[2].dec * a.list[2].list[1].dec;
						this.Read(a_ + b_ + c_ - d_ - e_ - f_);
					}
					else
						Error.UseErrorPos(EN.e195);
				}
				else
				{
					double a_, b_;

					if (Rows_(a) == 2)
					{
						a_ = a.list[0].list[0].val * a.list[1].list[1].val;
						b_ = a.list[1].list[0].val * a.list[0].list[1].val;
						this.Read(a_ - b_);
					}
					else
						if (Rows_(a) == 3)
					{
						a_ = a.list[0].list[0].val * a.list[1].list[1].val * a.list[2].list[2].val;
						b_ = a.list[0].list[1].val * a.list[1].list[2].val * a.list[2].list[0].val;
						double c_ = a.list[0].list[2].val * a.list[1].list[0].val * a.list[2].list[1].val;
						double d_ = a.list[0].list[2].val * a.list[1].list[1].val * a.list[2].list[0].val;
						double e_ = a.list[0].list[1].val * a.list[1].list[0].val * a.list[2].list[2].val;
						double f_ = a.list[0].list[0].val * a.list[1].list[2].val * a.list[2].list[1].val;
						this.Read(a_ + b_ + c_ - d_ - e_ - f_);
					}
					else
						Error.UseErrorPos(EN.e195);
				}
			}
			else
			{
				Error.UseErrorPos(EN.e195);
				this.Read((long)0);
			}
		}

		/// <summary>
		/// Inverse of a 2x2 or 3x3 matrix, computed as the adjugate times 1/det. Det runs first; if
		/// an error is pending afterwards nothing else happens, and a zero determinant reports
		/// e219. Example without fractions: [[1,2],[3,4]] has determinant -2 and adjugate
		/// [[4,-2],[-3,1]], so the result is [[-2,1],[1.5,-0.5]].
		/// </summary>
		public void Invx(Number x)
		{
			if (this == x) x = new Number(this);

			Number d = new Number();
			d.Det(x);
			if (!Error.IsError())
			{

				if (!Number.IsNull(d.val))
				{
					Number b, c;
					if (Rows_(x) == 2)
					{
						c = new Number();
						b = new Number();
						// b starts as a copy of x so its cells exist. The swapped and negated
						// entries are then written into it, with c = -1 as the negating factor.
						b.Read(x);
						c.Read(-1);

						b.list[0].list[0].Read(x.list[1].list[1]);
						b.list[0].list[1].Mul(x.list[0].list[1], c);
						b.list[1].list[0].Mul(x.list[1].list[0], c);
						b.list[1].list[1].Read(x.list[0].list[0]);

						c.Read(1);
						// d becomes 1/det; Slash copies its right operand because that operand is
						// d itself.
						d.Slash(c, d);
						// A matrix times a scalar goes through Field and FieldMultiLevelA, so
						// every cell is scaled.
						this.Mul(b, d);

						c = null;
						b = null;
					}
					else
						if (Rows_(x) == 3)
					{
						if (Mode.mathMode == MathAccuracyMode.Decimal)
						{
							// this first becomes a copy of x only to get a 3x3 shape. Every cell
							// is then overwritten with the cofactor for the transposed position,
							// read from x, which is a separate object from this.
							this.Read(x);
							decimal a = x.list[1].list[1].dec * x.list[2].list[2].dec;
							a -= x.list[1].list[2].dec * x.list[2].list[1].dec;
							this.list[0].list[0].Read(a);

							a = x.list[0].list[2].dec * x.list[2].list[1].dec;
							a -= x.list[0].list[1].dec * x.list[2].list[2].dec;
							this.list[0].list[1].Read(a);

							a = x.list[0].list[1].dec * x.list[1].list[2].dec;
							a -= x.list[0].list[2].dec * x.list[1].list[1].dec;
							this.list[0].list[2].Read(a);

							a = x.list[1].list[2].dec * x.list[2].list[0].dec;
							a -= x.list[1].list[0].dec * x.list[2].list[2].dec;
							this.list[1].list[0].Read(a);

							a = x.list[0].list[0].dec * x.list[2].list[2].dec;
							a -= x.list[0].list[2].dec * x.list[2].list[0].dec;
							this.list[1].list[1].Read(a);

							a = x.list[0].list[2].dec * x.list[1].list[0].dec;
							a -= x.list[0].list[0].dec * x.list[1].list[2].dec;
							this.list[1].list[2].Read(a);

							a = x.list[1].list[0].dec * x.list[2].list[1].dec;
							a -= x.list[1].list[1].dec * x.list[2].list[0].dec;
							this.list[2].list[0].Read(a);

							a = x.list[0].list[1].dec * x.list[2].list[0].dec;
							a -= x.list[0].list[0].dec * x.list[2].list[1].dec;
							this.list[2].list[1].Read(a);

							a = x.list[0].list[0].dec * x.list[1].list[1].dec;
							a -= x.list[0].list[1].dec * x.list[1].list[0].dec;
							this.list[2].list[2].Read(a);
						}
						else
						{
							this.Read(x);

							double a = x.list[1].list[1].val * x.list[2].list[2].val;
							a -= x.list[1].list[2].val * x.list[2].list[1].val;
							this.list[0].list[0].Read(a);

							a = x.list[0].list[2].val * x.list[2].list[1].val;
							a -= x.list[0].list[1].val * x.list[2].list[2].val;
							this.list[0].list[1].Read(a);

							a = x.list[0].list[1].val * x.list[1].list[2].val;
							a -= x.list[0].list[2].val * x.list[1].list[1].val;
							this.list[0].list[2].Read(a);

							a = x.list[1].list[2].val * x.list[2].list[0].val;
							a -= x.list[1].list[0].val * x.list[2].list[2].val;
							this.list[1].list[0].Read(a);

							a = x.list[0].list[0].val * x.list[2].list[2].val;
							a -= x.list[0].list[2].val * x.list[2].list[0].val;
							this.list[1].list[1].Read(a);

							a = x.list[0].list[2].val * x.list[1].list[0].val;
							a -= x.list[0].list[0].val * x.list[1].list[2].val;
							this.list[1].list[2].Read(a);

							a = x.list[1].list[0].val * x.list[2].list[1].val;
							a -= x.list[1].list[1].val * x.list[2].list[0].val;
							this.list[2].list[0].Read(a);

							a = x.list[0].list[1].val * x.list[2].list[0].val;
							a -= x.list[0].list[0].val * x.list[2].list[1].val;
							this.list[2].list[1].Read(a);

							a = x.list[0].list[0].val * x.list[1].list[1].val;
							a -= x.list[0].list[1].val * x.list[1].list[0].val;
							this.list[2].list[2].Read(a);
						}
						// The adjugate is scaled by 1/det. c holds a copy of it because Mul
						// replaces this.list before it reads its operands.
						c = new Number();
						b = new Number();
						c.Read(1);
						b.Slash(c, d);
						c.Read(this);
						this.Mul(c, b);
						d = null;
						c = null;
						b = null;
					}
				}
				else
				{
					Error.UseErrorPos(EN.e219);
				}
			}
		}

		//Mittelwert (öffentlicher Durchschnitt)
		public void Mean(Number a)
		{
			// Sum of the leaves divided by their count through Slash: [2,4,9] gives 15/3 = 5. With
			// fractions enabled, a whole-number sum and count can give an exact fraction, such as
			// 7/2 for [3,4].
			if (this == a) a = new Number(this);

			Number n = new Number();
			Number d = new Number();
			n.Sum(a);
			d.Count(a);
			this.Slash(n, d);
		}

		/// <summary>
		/// Middle value of a flat list, computed on a sorted copy. i = (length - 1) / 2, and when
		/// length - 1 is odd, which means an even count, the element after i is added and the sum
		/// halved. Example: [3,1,4,2] sorts to [1,2,3,4] with i = 1, giving (2 + 3)/2 = 2.5; five
		/// values give the third. A nested or missing list reports e172.
		/// </summary>
		public void Median(Number a)
		{
			if (this == a) a = new Number(this);

			if ((a.list != null) && (a.list[0].list == null))
			{
				Number c2 = new Number();
				Number d2 = new Number();
				d2.Read(2);
				c2.Sort(a);
				long i = (c2.list.Length - 1) / 2;
				this.Read(c2.list[i]);
				if ((c2.list.Length - 1) % 2 == 1)
				{
					this.Add(c2.list[i + 1]);
					this.Slash(new Number(this), d2);
				}
				d2 = null;
				c2 = null;
			}
			else
			{
				Error.UseErrorPos(EN.e172);
			}
		}

		/// <summary>
		/// Finds the first and third quartile positions in a sorted copy of a flat list as 1-based
		/// ranks round(0.25·(n+1)) and round(0.75·(n+1)), using Math.Round's halves-to-even rule.
		/// Example: n = 7 gives ranks 2 and 6, and n = 5 gives 1.5 → 2 and 4.5 → 4. q1 and q3 are
		/// set only when the caller passes them non-null, and they then refer to the sorted copy's
		/// element objects rather than new copies.
		/// </summary>
		public void Quartil(Number a, ref Number q1, ref Number q3, out long x1, out long x3)
		{
			if (this == a) a = new Number(this);

			x1 = 0;
			x3 = 0;
			if ((a.list != null) && (a.list[0].list == null))
			{
				Number b2 = new Number();
				Number c2 = new Number();
				c2.Read(2);
				b2.Sort(a);
				long len = b2.list.Length;
				x1 = (long)Math.Round(0.25 * (len + 1));
				x3 = (long)Math.Round(0.75 * (len + 1));
				if (q1 != null)
					q1 = b2.list[x1 - 1];
				if (q3 != null)
					q3 = b2.list[x3 - 1];
			}
			else
			{
				Error.UseErrorPos(EN.e182);
			}
		}

		public void QuartilValue(Number a, ref Number q1, ref Number q3)
		{
			if (this == a) a = new Number(this);
			long x1, x3;
			this.Quartil(a, ref q1, ref q3, out x1, out x3);
		}

		/// <summary>
		/// Ranks only: passing null for q1 and q3 skips the element lookups.
		/// </summary>
		public void QuartilIndex(Number a, out long x1, out long x3)
		{
			if (this == a) a = new Number(this);
			Number q1 = null;
			Number q3 = null;
			this.Quartil(a, ref q1, ref q3, out x1, out x3);
		}

		/// <summary>
		/// The non-null placeholder n1 asks Quartil for the first quartile, and n2 = null skips the
		/// third.
		/// </summary>
		public void Quart1(Number a)
		{
			Number n1 = new Number();
			Number n2 = null;
			this.QuartilValue(a, ref n1, ref n2);
			this.Read(n1);
		}

		/// <summary>
		/// Mirror of Quart1: only the third-quartile slot is non-null, so only that value is
		/// fetched.
		/// </summary>
		public void Quart3(Number a)
		{
			Number n1 = null;
			Number n2 = new Number();
			this.QuartilValue(a, ref n1, ref n2);
			this.Read(n2);
		}

		/// <summary>
		/// Returns the sorted elements from the first to the third quartile rank, both included;
		/// for seven values that is ranks 2 to 6, five elements. The ranks come from QuartilIndex,
		/// and a is sorted again here to supply the copied elements.
		/// </summary>
		public void QRange(Number a)
		{
			if (this == a) a = new Number(this);

			long x1, x3;
			this.QuartilIndex(a, out x1, out x3);
			Number sorted = new Number();
			sorted.Sort(a);
			this.Clear();

			this.list = new Number[x3 - x1 + 1];
			long i;
			long j = x1 - 1;
			for (i = 0; i <= x3 - x1; i++)
			{
				this.list[i] = new Number();
				this.list[i].Read(sorted.list[j]);
				++j;
			}
			this.typeFlag |= NumTypeFlagSet.List;
		}

		// Variance (Teilgesamtheit)
		public void Variance(Number a)
		{
			// Population variance. The mean is subtracted from every element (a list minus a
			// scalar through Field), and the differences are squared, summed and divided by the
			// count n. Example: [2,4,9] has mean 5 and squares 9, 1 and 16, so the result is 26/3
			// ≈ 8.667. A value without a list reports e174.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				Number ev = new Number();
				Number b = new Number();
				Number c = new Number();
				c.Count(a);
				ev.Mean(a);
				b.Sub(a, ev);
				b.Sqr(b);
				this.Sum(b);
				this.Slash(new Number(this), c);
			}
			else
				Error.UseErrorPos(EN.e174);
		}

		// Standart Deviation
		public void StdDev(Number a)
		{
			// Square root of the population variance, so [2,4,9] gives √(26/3) ≈ 2.944. The result
			// is Real because Root writes through val.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				this.Variance(a);
				this.Root(new Number(this));
			}
			else
				Error.UseErrorPos(EN.e173);
		}

		// Variance (Stichprobe)
		public void SVariance(Number a)
		{
			// Sample variance, dividing by n - 1 instead of n: [2,4,9] gives 26/2 = 13. The 1 is
			// subtracted as a decimal literal in Decimal mode and as a double otherwise. A
			// single-element list divides by 0 and so ends as Endless.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				Number ev = new Number();
				Number b = new Number();
				Number c = new Number();
				c.Count(a);
				if (Mode.mathMode == MathAccuracyMode.Decimal)
					c.Sub(c, 1.0M);
				else
					c.Sub(c, 1.0);
				ev.Mean(a);
				b.Sub(a, ev);
				b.Sqr(b);
				this.Sum(b);
				this.Slash(new Number(this), c);
			}
			else
			{
				Error.UseErrorPos(EN.e174);
			}
		}

		// Standart Deviation
		public void SStdDev(Number a)
		{
			// Square root of the sample variance, so [2,4,9] gives √13 ≈ 3.606.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				this.SVariance(a);
				this.Root(new Number(this));
			}
			else
			{
				Error.UseErrorPos(EN.e173);
			}
		}

		// Prod

		public void Prod(Number a)
		{
			// Product of all leaves, starting from 1 and recursing into nested lists. An empty
			// list gives 1, and a non-list is copied. Example: [[2,3],[4]] gives 24.
			if (this == a) a = new Number(this);

			if ((a.typeFlag & NumTypeFlagSet.List) != 0)
			{
				this.Clear();
				this.Read(1);
				this.Prod_(a);
			}
			else
				this.Read(a);
		}

		/// <summary>
		/// Each leaf is multiplied into a copy of the running product, so Mul's fraction and unit
		/// rules apply. The first error stops the walk.
		/// </summary>
		public void Prod_(Number a)
		{
			if (this == a) a = new Number(this);

			for (long i = 0; i < a.list.Length; i++)
			{
				if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
					this.Prod_(a.list[i]);
				else
					this.Mul(new Number(this), a.list[i]);

				if (Error.IsError())
					return;
			}
		}

		// Cumulative Sum =  Kumulative Summe

		public void Cusum(Number a)
		{
			// Cumulative sum of deviations from the mean for a flat list: element i holds the sum
			// of a[k] - mean over k ≤ i. Example: [2,4,9] with mean 5 gives [-3,-4,0]. The last
			// element is 0 up to rounding, since the deviations add up to zero. A nested or
			// missing list reports e168.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				if (a.list[0].list == null)
				{
					Number t = new Number();
					t.Mean(a);
					this.CreateList(a.list.Length);

					this.list[0].Sub(a.list[0], t);
					for (long i = 1; i < a.list.Length; i++)
					{
						this.list[i].Sub(a.list[i], t);
						this.list[i].Add(this.list[i], this.list[i - 1]);
					}
				}
				else
				{
					Error.UseErrorPos(EN.e168);
				}
			}
			else
			{
				Error.UseErrorPos(EN.e168);
			}
		}

		/// <summary>
		/// Differences of neighbouring elements, one shorter than a: [2,4,9] gives [2,5], and a
		/// one-element list gives an empty list. A nested list reports e170, and a value without a
		/// list reports e171.
		/// </summary>
		public void Diff(Number a)
		{
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				if (a.list[0].list == null)
				{
					this.DestroyField();
					this.CreateList(a.list.Length - 1);

					for (long i = 0; i < this.list.Length; i++)
					{
						this.list[i].Sub(a.list[i + 1], a.list[i]);
					}
				}
				else
				{
					Error.UseErrorPos(EN.e170);
				}
			}
			else
			{
				Error.UseErrorPos(EN.e171);
			}
		}

		/// <summary>
		/// Means of neighbouring pairs, one shorter than a: [2,4,9] gives [3,6.5]. The division by
		/// 2 goes through Slash, so with fractions enabled 13/2 stays a fraction. A nested list
		/// reports e186, and a value without a list reports e187.
		/// </summary>
		public void Aver(Number a)
		{
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				if (a.list[0].list == null)
				{
					this.Clear();
					this.CreateList(a.list.Length - 1);
					long i;
					Number s = new Number();
					s.Read(2);
					for (i = 0; i < this.list.Length; i++)
					{
						this.list[i].Add(a.list[i + 1], a.list[i]);
						this.list[i].Slash(
									this.list[i],
									s
									);
					}
				}
				else
				{
					Error.UseErrorPos(EN.e186);
				}
			}
			else
			{
				Error.UseErrorPos(EN.e187);
			}
		}

		/// <summary>
		/// Matrix product a times b. colsb holds b's number of rows (b.list.Length) and rowsb the
		/// length of b's first row, so the check compares a's column count with b's row count, and
		/// the result has a's rows and b's columns. Cell [i][j] sums a[i][k]·b[k][j] over k, so a
		/// 2x3 by a 3x2 matrix gives a 2x2 result. When a first row is empty, that operand is
		/// transposed twice through n1 and its sizes are read again. A mismatch reports e188.
		/// </summary>
		public void MatrixMul(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			int rowsa, colsb;
			int colsa = 0;
			int rowsb = 0;
			int i, j, k;

			rowsa = a.list.Length;
			colsb = b.list.Length;

			Number n1 = new Number();

			if (rowsa > 0)
			{
				colsa = a.list[0].list.Length;
				if (colsa == 0)
				{
					n1.Transpose(a);
					a.Transpose(n1);
					rowsa = a.list.Length;
					colsa = a.list[0].list.Length;
				}
			}

			if (colsb > 0)
			{
				rowsb = b.list[0].list.Length;
				if (rowsb == 0)
				{
					n1.Transpose(b);
					b.Transpose(n1);
					colsb = b.list.Length;
					rowsb = b.list[0].list.Length;
				}
			}

			// The sums start from explicit zeros in the mode's form, and n1 is reused as the
			// scratch product for every term.
			if ((rowsa > 0) && (colsb > 0) && (colsa == colsb))
			{
				this.Clear();
				this.CreateList(rowsa);
				for (i = 0; i < rowsa; i++)
				{
					this.list[i].CreateList(rowsb);
					for (j = 0; j < rowsb; j++)
					{
						this.list[i].list[j] = new Number();
						this.list[i].list[j].Read(0);
					}
				}
				for (i = 0; i < rowsa; i++)
				{
					for (j = 0; j < rowsb; j++)
					{
						for (k = 0; k < colsa; k++)
						{
							n1.Mul(a.list[i].list[k], b.list[k].list[j]);
							this.list[i].list[j].Add(n1);
						}
					}
				}
			}
			else
			{
				Error.UseErrorPos(EN.e188);
			}
		}

		// Matrix transpose

		public void Transpose(Number a)
		{
			// Transposes according to the shape of the first row. A matrix whose rows are longer
			// than 1 becomes its transpose, so [[1,2,3],[4,5,6]] gives [[1,4],[2,5],[3,6]]. Rows
			// of length 1 collapse into a flat list, and a flat list becomes a one-column matrix.
			// A value without a list reports e183.
			if (this == a) a = new Number(this);

			if (a.list != null)
			{
				long i, j;
				if (a.list[0].list != null)
				{
					if (a.list[0].list.Length > 1)
					{
						this.Clear();
						this.typeFlag = NumTypeFlagSet.List;
						this.list = new Number[a.list[0].list.Length];
						for (i = 0; i < this.list.Length; i++)
						{
							this.list[i] = new Number();
							this.list[i].typeFlag = NumTypeFlagSet.List;
							this.list[i].list = new Number[a.list.Length];
						}
						for (i = 0; i < this.list.Length; i++)
						{
							for (j = 0; j < this.list[0].list.Length; j++)
							{
								this.list[i].list[j] = new Number();
								this.list[i].list[j].Read(a.list[j].list[i]);
							}
						}
					}
					else
					{
						this.CreateList(a.list.Length);
						for (i = 0; i < this.list.Length; i++)
						{
							this.list[i].Read(a.list[i].list[0]);
						}
					}
				}
				else
				{
					this.CreateList(a.list.Length);
					for (i = 0; i < this.list.Length; i++)
					{
						this.list[i].CreateList(1);
						this.list[i].list[0].Read(a.list[i]);
					}
				}
			}
			else
			{
				Error.UseErrorPos(EN.e183);
			}
		}

		/// <summary>
		/// Logical AND on two Boolean-flagged values, with 1 as true and any other value as false;
		/// the result is 1 or 0 flagged Boolean. Operands without a shared Boolean bit report e461
		/// and yield 0.
		/// </summary>
		public void AndBool(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (this.GetPairType(a, b) == PairType.ltBoolean)
			{
				if ((a.val == 1) && (b.val == 1))
					this.Read((long)1);
				else
					this.Read((long)0);
				this.typeFlag |= NumTypeFlagSet.Boolean;
			}
			else
			{
				Error.UseErrorPos(EN.e461);
				this.Read((long)0);
			}
		}

		/// <summary>
		/// Logical OR with the same Boolean check and 1-means-true rule as AndBool.
		/// </summary>
		public void OrBool(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (this.GetPairType(a, b) == PairType.ltBoolean)
			{
				if ((a.val == 1) || (b.val == 1))
					this.Read((long)1);
				else
					this.Read((long)0);
				this.typeFlag |= NumTypeFlagSet.Boolean;
			}
			else
			{
				Error.UseErrorPos(EN.e461);
				this.Read((long)0);
			}
		}

		/// <summary>
		/// Exclusive OR: true only when exactly one operand equals 1, with the same Boolean check
		/// as AndBool.
		/// </summary>
		public void XorBool(Number a, Number b)
		{
			if (this == a) a = new Number(this);
			if (this == b) b = new Number(this);

			if (this.GetPairType(a, b) == PairType.ltBoolean)
			{
				if (((a.val == 1) ^ (b.val == 1)))
					this.Read((long)1);
				else
					this.Read((long)0);
				this.typeFlag |= NumTypeFlagSet.Boolean;
			}
			else
			{
				Error.UseErrorPos(EN.e461);
				this.Read((long)0);
			}
		}

		/// <summary>
		/// Applies the operation row by row for a nested a, handing each row together with the
		/// whole of b back to Field, which picks the matching case for that level. The first
		/// failing row stops the loop, but the result is still flagged List.
		/// </summary>
		public bool FieldMultiLevelA(Number a, Number b, OpId si)
		{
			long i;
			bool result = true;
			this.list = new Number[a.list.Length];
			for (i = 0; i < a.list.Length; i++)
			{
				this.list[i] = new Number();
				result = this.list[i].Field(a.list[i], b, si);
				if (!result)
				{
					break;
				}
			}
			this.typeFlag = NumTypeFlagSet.List;
			return result;
		}

		/// <summary>
		/// Mirror of FieldMultiLevelA for a nested b: each row of b is combined with the whole of
		/// a, and a failure stops the loop the same way.
		/// </summary>
		public bool FieldMultiLevelB(Number a, Number b, OpId si)
		{
			long i;
			bool result = true;
			this.list = new Number[b.list.Length];
			for (i = 0; i < b.list.Length; i++)
			{
				this.list[i] = new Number();
				result = this.list[i].Field(a, b.list[i], si);
				if (!result)
				{
					break;
				}
			}
			this.typeFlag = NumTypeFlagSet.List;
			return result;
		}
	}
}
