/*
 * Stateless rectangle lookup by column and row.
 */
namespace AlraVio
{
    using System.Drawing;

    public class RCPrinter
    {
        /// <summary>
        /// Ignores both arguments and always returns a zero rectangle at the origin.
        /// </summary>
        public Rectangle CalcRect(int col, int row)
        {
            return default(Rectangle);
        }

        public RCPrinter()
        {
        }
    }
}
