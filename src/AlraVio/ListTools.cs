using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
    public static class ListTools
    {
        /// <summary>
        /// converts an array of TChars to a normal string
        /// </summary>
        /// <param name="s">the array of TChars</param>
        static public string XToStr(TChar []s)
        {
            string str = "";
            int ii = 0;
            while (s[ii].baseChar != 0)
            {
                if (s[ii].dblChar != s[ii].baseChar)
                {
                    str += "\u001B";
                }
                str += s[ii].baseChar.ToString();
                ii++;
            }
            return str;
        } /* XToStr */

        /// <summary>
        /// converts a normal string into an array of TChars
        /// </summary>
        /// <param name="s">the normal string</param>
        /// <param name="sx">the array of TChars</param>
        public static void StrToX(string s, ref TChar[] sx)
        {

            int ii = 0;
            while (ii < s.Length)
            {
                sx[ii] = new TChar();
                sx[ii].baseChar = s[ii];
                ii++;
            }
            sx[ii] = new TChar();
        } /* StrToX */

        /// <summary>
        /// finds a token by its name
        /// </summary>
        /// <param name="list">the list of Tokens</param>
        /// <param name="s">the name of the needed Token</param>
        static public Token FindToken(Token list, string s)
        {
            Token ptr = list;

            while (ptr != null)
            {
                if (s == ptr.name)
                    return (ptr);
                ptr = ptr.next;
            }
            return null;
        } /* FindToken */

        /// <summary>
        /// finds a token by its name
        /// </summary>
        /// <param name="list">the list of Tokens</param>
        /// <param name="s">the name of the needed Token</param>
        static public Token FindToken(Token list, TChar[] s)
        {
            return FindToken(list, XToStr(s));
        } /* FindToken */

        /// <summary>
        /// sets the name of a token
        /// </summary>
        /// <param name="s">the new name</param>
        /// <param name="token">the Token to be named</param>
        public static void SetTokenName(TChar[] s, Token token)
        {
            token.name = XToStr(s);
        } /* SetTokenName */

        /// <summary>
        /// sets the name of a token
        /// </summary>
        /// <param name="s">the new name</param>
        /// <param name="token">the Token to be named</param>
        public static void SetTokenName(string s, Token token)
        {
            token.name = s;
        } /* SetTokenName */

        public static System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
        public static MathList gridList = new MathList(null);
    }
}
