/*
 * A grid cell holding its character, flags, position and references to its grid and program box,
 * plus accessors that pack these into integers.
 */
using System;
using System.Windows;

namespace AlraVio
{
    public struct TChar
    {
        public char baseChar;      //[14]      
        public CharFlagSet flags;  //[15] 
        public CharOptionSet options;
        public int col;            //[16 - 19]
        public int row;            //[20 - 23]
        public SymbolIdent symbol;
        public TextGrid textGrid;
        public ProgramBox programBox;

        /// <summary>
        /// Returns the low byte of baseChar with the low byte of flags above it. The setter puts
        /// the low byte of value into baseChar and ORs its high byte into flags after masking them.
        /// </summary>
        public ushort dblChar
        {
            get { return (ushort)((byte)baseChar | ((int)flags << 8)); }
            set
            {
                baseChar = (char)(value & 0xFF);
                flags = (CharFlagSet)((int)flags & BitConverter.ToInt32(new byte[4] { 0, 0xFF, 0xFF, 0xFF }, 0));
                flags = (CharFlagSet)((int)flags | (value & 0xFF00) >> 8);
            }
        }

        public ulong long64
        {
            get { return (ulong)((int)flags << 8 | (byte)baseChar); }
        }

        /// <summary>
        /// Puts row in the high 16 bits and adds col, so row 2, col 5 gives 131077.
        /// </summary>
        public int longHigh
        {
            get { return (int)(row << 16) + col; }
        }
    }
}
