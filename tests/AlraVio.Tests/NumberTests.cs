/*
 * Tests Number arithmetic, rounding, fractions, lists, units, trigonometry and list statistics,
 * all of which read the static Mode settings and the static Error state. Each test starts with the
 * error state cleared. Dispose puts the accuracy mode back to Double, fractions off and angles in
 * degrees, so one test's settings do not leak into the next. The shared "Calculator" collection
 * stops xUnit from running these tests in parallel with SmartFunctionTests, which changes the same
 * statics.
 */
using System;
using AlraVio;
using Xunit;

namespace AlraVio.Tests
{
    // Number reads the static Mode and Error: run these one at a time.
    [Collection("Calculator")]
    public class NumberTests : IDisposable
    {
        public NumberTests()
        {
            Error.RestoreError();
        }

        public void Dispose()
        {
            Mode.mathMode = MathAccuracyMode.Double;
            Mode.IsFractionEnabled = false;
            Mode.triMode = TriMode.degrees;
            Error.RestoreError();
        }

        /// <summary>
        /// Sets the accuracy mode before the operands are read, so that each Read parses its string
        /// under that mode. The result is left in r for the caller to read from val, dec or text.
        /// </summary>
        private static Number Calc(MathAccuracyMode mode, string a, string b, Action<Number, Number, Number> op)
        {
            Mode.mathMode = mode;
            Number x = new Number(), y = new Number(), r = new Number();
            x.Read(a);
            y.Read(b);
            switch (mode)
            {
                case MathAccuracyMode.Double: x.val = x.val; y.val = y.val; break;
                case MathAccuracyMode.Decimal: x.dec = x.dec; y.dec = y.dec; break;
                case MathAccuracyMode.BigNum: x.big = x.big; y.big = y.big; break;
            }
            op(r, x, y);
            return r;
        }

        [Fact]
        public void AddsInEachAccuracyMode()
        {
            // Double mode gives exactly the binary sum of 0.1 and 0.2, which is not 0.3, while
            // Decimal mode gives 0.3m exactly. The 30-digit BigNum sum is compared through its
            // text.
            Assert.Equal(0.1 + 0.2, Calc(MathAccuracyMode.Double, "0.1", "0.2", (r, a, b) => r.Add(a, b)).val);
            Assert.Equal(0.3m, Calc(MathAccuracyMode.Decimal, "0.1", "0.2", (r, a, b) => r.Add(a, b)).dec);
            Number big = Calc(MathAccuracyMode.BigNum, "123456789012345678901234567890", "987654321098765432109876543210", (r, a, b) => r.Add(a, b));
            Assert.Equal("1111111110111111111011111111100", big.text);
            Assert.False(Error.IsError());
        }

        [Fact]
        public void MultipliesAndDividesBigNumbers()
        {
            // (10^20 − 1)² = 10^40 − 2·10^20 + 1, which is why the 40-digit result has 8 followed
            // by nineteen zeros and a final 1.
            Number product = Calc(MathAccuracyMode.BigNum, "99999999999999999999", "99999999999999999999", (r, a, b) => r.Mul(a, b));
            Assert.Equal("9999999999999999999800000000000000000001", product.text);
            Number quotient = Calc(MathAccuracyMode.Decimal, "1", "4", (r, a, b) => r.Slash(a, b));
            Assert.Equal(0.25m, quotient.dec);
        }

        [Fact]
        public void AddsListsElementByElement()
        {
            // No mode is set here, so the test runs in Double mode as Dispose leaves it. Add pairs
            // the elements by index: 1 + 10 = 11 and 2 + 20 = 22.
            Number a = new Number(), b = new Number(), r = new Number();
            a.CreateList(2);
            b.CreateList(2);
            for (int i = 0; i < 2; i++)
            {
                a.list[i] = new Number(i + 1);
                b.list[i] = new Number(10 * (i + 1));
            }
            r.Add(a, b);
            Assert.Equal(11, r.list[0].val);
            Assert.Equal(22, r.list[1].val);
        }

        [Fact]
        public void MultipliesLengthsToAnArea()
        {
            Number a = new Number(2), b = new Number(3), r = new Number();
            a.unit = new Unit(UnitType.Meter, UnitGroup.Length) { exponent = 1 };
            b.unit = new Unit(UnitType.Meter, UnitGroup.Length) { exponent = 1 };
            // Metre × metre keeps the Length group and adds the exponents, 1 + 1 = 2, while the
            // values multiply to 6.
            r.Mul(a, b);
            Assert.Equal(6, r.val);
            Assert.Equal(UnitGroup.Length, r.unit.group);
            Assert.Equal(2, r.unit.exponent);
        }

        /// <summary>
        /// Builds the operands directly with BigNumber.StringToInfinity rather than Number.Read.
        /// The second string is ignored by one-operand operations such as Floor.
        /// </summary>
        private static Number Big(string a, string b, Action<Number, Number, Number> op)
        {
            Mode.mathMode = MathAccuracyMode.BigNum;
            Number r = new Number();
            op(r, BigNumber.StringToInfinity(a), BigNumber.StringToInfinity(b));
            return r;
        }

        [Fact]
        public void RoundsAndRaisesBigNumbers()
        {
            // Floor rounds toward negative infinity, so −0.5 becomes −1. Round gives 0 for 0.05.
            // 0.5^−2 = 4 is read from dec, and 0.5^0.5 is compared with √0.5 to 9 decimals.
            Assert.Equal("-3", Big("-3", "0", (r, a, b) => r.Floor(a)).text);
            Assert.Equal("-1", Big("-0.5", "0", (r, a, b) => r.Floor(a)).text);
            Assert.Equal("3", Big("3", "0", (r, a, b) => r.Ceil(a)).text);
            Assert.Equal("0", Big("0.05", "0", (r, a, b) => r.Round(a)).text);
            Assert.Equal(4m, Big("0.5", "-2", (r, a, b) => r.Power(a, b)).dec);
            Assert.Equal(Math.Sqrt(0.5), Big("0.5", "0.5", (r, a, b) => r.Power(a, b)).val, 9);
            Assert.Equal(1L << 40, BigNumber.StringToInfinity("1099511627776").nat);
            Assert.False(Error.IsError());
        }

        [Fact]
        public void ShowsOctalAndShortFloats()
        {
            // 0x1F is 31, which is 37 in octal. 1235 with exponent −4 gives 0.1235. For 123456 ×
            // 10^−10 with the same third argument 4, BigToFloat returns the same string as
            // BigToExponent.
            Assert.Equal("37", Display.HexToOct("1F"));
            Assert.Equal("0.1235", Display.BigToFloat(new System.Numerics.BigInteger(1235), -4, 4));
            Assert.Equal(Display.BigToExponent(new System.Numerics.BigInteger(123456), -10, 4), Display.BigToFloat(new System.Numerics.BigInteger(123456), -10, 4));
        }

        /// <summary>
        /// Divides two whole Numbers; with IsFractionEnabled set, the result carries a numerator
        /// and denominator.
        /// </summary>
        private static Number Fraction(long numerator, long denominator)
        {
            Number r = new Number();
            r.Slash(new Number(numerator), new Number(denominator));
            return r;
        }

        [Fact]
        public void CalculatesWithFractions()
        {
            // 1/3 + 1/6 = 1/2, 1 − 1/4 = 3/4 and (1/3) ÷ 2 = 1/6, each reduced. A non-whole
            // operand such as 2.5 gives a plain value, 1.25, instead.
            Mode.IsFractionEnabled = true;
            Number sum = new Number(), difference = new Number(), quotient = new Number();
            sum.Add(Fraction(1, 3), Fraction(1, 6));
            difference.Sub(new Number(1), Fraction(1, 4));
            quotient.Slash(Fraction(1, 3), new Number(2));
            Assert.Equal(new long[] { 1, 2 }, new[] { sum.numerator, sum.denominator });
            Assert.Equal(new long[] { 3, 4 }, new[] { difference.numerator, difference.denominator });
            Assert.Equal(new long[] { 1, 6 }, new[] { quotient.numerator, quotient.denominator });
            quotient.Slash(new Number(2.5), new Number(2));
            Assert.Equal(1.25, quotient.val);
            Assert.NotEqual(NumTypeFlagSet.Nothing, Fraction(1, 0).typeFlag & NumTypeFlagSet.Endless);
        }

        [Fact]
        public void DivisionByZeroIsEndlessAndStaysSo()
        {
            // 1 ÷ 0 is flagged Endless rather than raising an error, and adding 1 to it keeps the
            // flag.
            Number r = new Number(), s = new Number();
            r.Slash(new Number(1), new Number(0));
            s.Add(r, new Number(1));
            Assert.NotEqual(NumTypeFlagSet.Nothing, s.typeFlag & NumTypeFlagSet.Endless);
            Assert.False(Error.IsError());
        }

        [Fact]
        public void SineAndCosineFollowTheAngleMode()
        {
            Number r = new Number();
            // In degrees, sin 30 is checked to 12 places but cos 180 must be exactly −1. In
            // gradians, 100 and 200 are a quarter and a half turn.
            r.Sin(new Number(30));
            Assert.Equal(0.5, r.val, 12);
            r.Cos(new Number(180));
            Assert.Equal(-1, r.val);
            Mode.triMode = TriMode.radian;
            r.Sin(new Number(Math.PI / 6));
            Assert.Equal(0.5, r.val, 12);
            Mode.triMode = TriMode.gradian;
            r.Sin(new Number(100));
            Assert.Equal(1, r.val, 12);
            r.Cos(new Number(200));
            Assert.Equal(-1, r.val);
        }

        [Fact]
        public void WrongArgumentsAreErrors()
        {
            // CreateList(3) on a fresh Number leaves val at 0 and sets the error. RestoreError
            // clears it, so the second assertion sees only the error raised by DuoTest on ten null
            // entries.
            Number a = new Number();
            a.CreateList(3);
            Assert.Equal(0, a.val);
            Assert.True(Error.IsError());
            Error.RestoreError();
            Assert.False(a.DuoTest(new Number[10]));
            Assert.True(Error.IsError());
        }

        [Fact]
        public void LogicalResultsCombine()
        {
            Number t = new Number(), r = new Number(), s = new Number();
            // Equal(1, 1) yields true, and AND-ing true results stays 1 even when one input is
            // itself an AndBool result.
            t.Equal(new Number(1), new Number(1));
            r.AndBool(t, t);
            s.AndBool(r, t);
            Assert.Equal(1, s.val);
        }

        [Fact]
        public void QuartileRangeAndLimitsComeFromTheSortedList()
        {
            // The values are out of order on purpose: QRange yields 2, 3, 4, 5, 6, which are taken
            // from the sorted list 1 to 7, and ListLimits stores 1 and 7 in a.nex.
            Number a = new Number(), r = new Number();
            a.CreateList(7);
            double[] values = { 5, 1, 4, 2, 3, 6, 7 };
            for (int i = 0; i < values.Length; i++)
                a.list[i] = new Number(values[i]);
            r.QRange(a);
            Assert.Equal(new double[] { 2, 3, 4, 5, 6 }, Array.ConvertAll(r.list, n => n.val));
            Assert.True(a.ListLimits());
            Assert.Equal(1, a.nex.minListValue.val);
            Assert.Equal(7, a.nex.maxListValue.val);
        }
    }
}
