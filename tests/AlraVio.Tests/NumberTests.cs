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
            Error.RestoreError();
        }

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
            Assert.Equal(0.1 + 0.2, Calc(MathAccuracyMode.Double, "0.1", "0.2", (r, a, b) => r.Add(a, b)).val);
            Assert.Equal(0.3m, Calc(MathAccuracyMode.Decimal, "0.1", "0.2", (r, a, b) => r.Add(a, b)).dec);
            Number big = Calc(MathAccuracyMode.BigNum, "123456789012345678901234567890", "987654321098765432109876543210", (r, a, b) => r.Add(a, b));
            Assert.Equal("1111111110111111111011111111100", big.text);
            Assert.False(Error.IsError());
        }

        [Fact]
        public void MultipliesAndDividesBigNumbers()
        {
            Number product = Calc(MathAccuracyMode.BigNum, "99999999999999999999", "99999999999999999999", (r, a, b) => r.Mul(a, b));
            Assert.Equal("9999999999999999999800000000000000000001", product.text);
            Number quotient = Calc(MathAccuracyMode.Decimal, "1", "4", (r, a, b) => r.Slash(a, b));
            Assert.Equal(0.25m, quotient.dec);
        }

        [Fact]
        public void AddsListsElementByElement()
        {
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
            r.Mul(a, b);
            Assert.Equal(6, r.val);
            Assert.Equal(UnitGroup.Length, r.unit.group);
            Assert.Equal(2, r.unit.exponent);
        }

        [Fact]
        public void ListAsScalarIsAnError()
        {
            Number a = new Number();
            a.CreateList(3);
            Assert.Equal(0, a.val);
            Assert.True(Error.IsError());
        }
    }
}
