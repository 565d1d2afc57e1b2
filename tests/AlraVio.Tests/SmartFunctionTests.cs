/*
 * Calls the shape and electric solvers with a format token and numeric tokens, and checks each
 * answer to 9 places. In the format, the name before "?" is the quantity asked for, and the names
 * after it match the values in order. The constructor sets Double mode and degrees. Dispose
 * restores degrees after the radian test.
 */
using System;
using AlraVio;
using Xunit;

namespace AlraVio.Tests
{
    // The smart functions called as ProCalc calls them: tk.F(prm), prm[0] the format, prm[1..] the values.
    [Collection("Calculator")]
    public class SmartFunctionTests : IDisposable
    {
        public SmartFunctionTests()
        {
            Error.RestoreError();
            Mode.mathMode = MathAccuracyMode.Double;
            Mode.triMode = TriMode.degrees;
        }

        public void Dispose()
        {
            Mode.triMode = TriMode.degrees;
            Error.RestoreError();
        }

        private static Token[] Args(string format, params double[] values)
        {
            // Ten slots are passed whatever the count of values; slots after the last value stay
            // null.
            Token[] prm = new Token[10];
            prm[0] = new Token();
            prm[0].Read(format);
            for (int i = 0; i < values.Length; i++)
            {
                prm[i + 1] = new Token();
                prm[i + 1].Read(values[i]);
            }
            return prm;
        }

        /// <summary>
        /// Requires the solver to report success without setting the error, then returns its answer
        /// from tk.val.
        /// </summary>
        private static double Ask(Func<Token, Token[], bool> f, string format, params double[] values)
        {
            Token tk = new Token();
            Assert.True(f(tk, Args(format, values)));
            Assert.False(Error.IsError());
            return tk.val;
        }

        [Fact]
        public void EachSolverFamilyAnswersWhatIsAsked()
        {
            // From legs 3 and 4: hypotenuse 5 and height 12/5 = 2.4. Rhomboid diagonal f: 16 + 9 −
            // 24·cos 60° = 13. Law of cosines: 25 + 49 − 70·cos 60° = 39.
            Assert.Equal(5, Ask((t, p) => t.Tridim(p), "c?a,b", 3, 4), 9);
            Assert.Equal(2.4, Ask((t, p) => t.Tridim(p), "h?a,b", 3, 4), 9);
            Assert.Equal(12, Ask((t, p) => t.Rectan(p), "A?a,b", 3, 4), 9);
            Assert.Equal(Math.Sqrt(18), Ask((t, p) => t.Rectan(p), "d?a", 3), 9);
            Assert.Equal(2, Ask((t, p) => t.Rhombus(p), "A?a,alpha", 2, 30), 9);
            Assert.Equal(Math.Sqrt(13), Ask((t, p) => t.Rhomboid(p), "f?a,b,alpha", 4, 3, 60), 9);
            Assert.Equal(15, Ask((t, p) => t.Trapezoid(p), "A?a,c,h", 6, 4, 3), 9);
            Assert.Equal(Math.PI, Ask((t, p) => t.Circle(p), "A?r", 1), 9);
            Assert.Equal(Math.Sqrt(39), Ask((t, p) => t.Trigonometry(p), "c?a,b,gamma", 5, 7, 60), 9);
            Assert.Equal(3, Ask((t, p) => t.Cube(p), "a?V", 27), 9);
        }

        [Fact]
        public void ElectricSolvesInRadianMode()
        {
            Mode.triMode = TriMode.radian;
            Assert.Equal(20, Ask((t, p) => t.Electric(p), "U?R,I", 10, 2), 9);
            // In radians, 10·cos(1·1 + 1) = 10·cos 2; without phi, the angle is just omega·t = 1.
            Assert.Equal(10 * Math.Cos(2), Ask((t, p) => t.Electric(p), "Ut?U,omega,t,phi", 10, 1, 1, 1), 9);
            Assert.Equal(10 * Math.Cos(1), Ask((t, p) => t.Electric(p), "Ut?U,omega,t", 10, 1, 1), 9);
        }

        [Fact]
        public void TooFewValuesGiveNoResult()
        {
            Token tk = new Token();
            // With a value missing, the solver returns false and leaves tk.val at 0.
            Assert.False(tk.Tridim(Args("c?a", 3)));
            Assert.False(tk.Trapezoid(Args("A?a,c", 6, 4)));
            Assert.Equal(0, tk.val);
        }
    }
}
