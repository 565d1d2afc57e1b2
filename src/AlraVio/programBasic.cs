// this file contains several program extentions



namespace AlraVio

    {
    //********************************************************

    //

    // Pascal string class
    public class PString

        {

        /// <summary>
        /// Byte 0 holds the length, and bytes 1 onward hold the characters, one sbyte each. For
        /// example, "abc" is stored as {3, 'a', 'b', 'c'}.
        /// </summary>
        public sbyte[] buffer;

        public PString()

            {

            }

        public PString(string s)

            {

            FromString(s);

            }

        public PString(string s, int len)
            {

            FromString(s, len);

            }

        public void FromString(string s)
            {

            int count = 1;

            int c2 = 0;

            buffer = new sbyte[s.Length + 1];
            buffer[0] = (sbyte)(s.Length);

            while (count <= s.Length)

                {
                buffer[count++] = (sbyte)s[c2++];
                }

            }

        /// <summary>
        /// Allocates len+1 bytes and records len as the length, whatever s holds. The characters of
        /// s fill the start and the rest stay zero, so ("ab", 4) gives {4, 'a', 'b', 0, 0}. s must
        /// not be longer than len.
        /// </summary>
        public void FromString(string s, int len)
            {

            int count = 1;

            int c2 = 0;

            buffer = new sbyte[len + 1];
            buffer[0] = (sbyte)len;

            while (count <= s.Length)

                {
                buffer[count++] = (sbyte)s[c2++];
                }

            }

        /// <summary>
        /// Walks positions 0 through s1's length, so the length bytes are compared first. Strings
        /// of different lengths differ at position 0, while strings of equal length must match in
        /// every character.
        /// </summary>
        public bool Compare(PString s1, PString s2)

            {

            for (int position = 0; position <= s1.Length; position++)
            {

                if (s1.buffer[position] != s2.buffer[position])
                    return false;

            }

            return true;

            }



        public override string ToString()

            {

            string s = "";

            // Reads as many characters as the length byte says. Zero padding from the fixed-length
            // form therefore comes back as '\0' characters: ("ab", 4) reads back as "ab\0\0".
            for (int position = 1; position <= Length; position++)

                {

                s += (char)buffer[position];

                }

            return s;

            }

        public int Length

            {

            get
            {

            // This is the recorded length, which for the fixed-length form is len, not the number
            // of characters copied in.
            return (byte)buffer[0];

            }

            }

        }







    public class Bitset

        {

        public ulong buffer;

        public void Include(byte bit)

            {

            // Sets the single bit at position bit. For example, bit 3 ORs in 8, and bits 0 to 63
            // are possible.
            buffer |= (ulong)1 << bit;

            }

        public void Exclude(byte bit)

            {

            buffer &= ~((ulong)1 << bit);

            }



        public static ulong operator *(Bitset v1, Bitset v2)

            {

            return v1.buffer & v2.buffer;

            }


        }



    }
