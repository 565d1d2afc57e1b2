/*
 * Validates a license by opening AlvaDex.license in the current working directory, reading its
 * text fields, rebuilding the same fields from a hex-encoded key and checking that the key's
 * expiry tick count lies in the future. All state lives in static fields, so ReadFile must fill
 * them before CheckKeys decodes, and CheckKeys must succeed before keysticks holds anything
 * usable. Check returns 0 when valid, 1 when the file cannot be opened (with the exception text in
 * msg), 3 when reading or key comparison fails, and 2 when the expiry has passed.
 */
using System;
using System.IO;
using System.Globalization;

namespace AlraVio
{
    public static class LK
    {
        private static string title;
        private static long ticks;
        private static int ikeyLen;

    /**********************************************************************
    read data from license file and compare with license-key
    **********************************************************************/
        public static int Check(out string msg)
        {
            FileStream fs = null;
            DateTime d;
            int retVal = 0;
            msg = "";
            try
            {
                fs = new FileStream("AlvaDex.license", FileMode.Open);
            }
            catch (Exception exp)
            {
                msg = exp.Message;
                return 1;
            }
            if (!ReadFile(fs))
                return 3;
            if (!CheckKeys())
                return 3;
            d = System.DateTime.Now;
            // keysticks equals sticks at this point, because CheckKeys returns false on any
            // mismatch.
            ticks = Convert.ToInt64(keysticks, ListTools.culture);
            if (ticks < d.Ticks)
                return 2;
            return retVal;
        }

    /**********************************************************************
    reads license from file
    **********************************************************************/
        private static bool ReadFile(FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);

            try
            {
                title = br.ReadString();
                dummy = br.ReadString();
                name = br.ReadString();
                dummy = br.ReadString();
                email = br.ReadString();
                dummy = br.ReadString();
                date = br.ReadString();
                dummy = br.ReadString();
                sticks = br.ReadString();
                dummy = br.ReadString();
                key = br.ReadString();
                ikey = new uint[title.Length];
                ikeyLen = title.Length;
            }
            catch (Exception)
            {
                br.Dispose();
                return false;
            }
            br.Dispose();
            return true;
        }

        /// <summary>
        /// Character offset into key for ReadNext; CheckKeys resets it to 0 and each read advances
        /// it by four.
        /// </summary>
        private static int ki;

    /**********************************************************************
    reconstruction of license key - compare with license file 
    **********************************************************************/
        private static bool CheckKeys()
        {
            int i, j;
            ki = 0;
            try
            {
                // read title
                for (i = 0; i < ikey.Length; i++)
                {
                    ikey[i] = ReadNext() - (uint)title[i];
                }
                // reconstruct name
                keyname = "";
                j = 13;
                for (i = 0; i < name.Length; i++)
                {
                    keyname += ((char)(ReadNext() - ikey[j % ikeyLen])).ToString();
                    j += i + 1;
                }
                if (name != keyname)
                    return false;
                // reconstruct mail
                keymail = "";                    
                j = 7;
                for (i = 0; i < email.Length; i++)
                {
                    keymail += ((char)(ReadNext() - ikey[j % ikeyLen])).ToString();
                    j += i + 1;
                }
                if (email != keymail)
                    return false;
                // reconstruct date
                keydate = "";
                j = 5;
                for (i = 0; i < date.Length; i++)
                {
                    keydate += ((char)(ReadNext() - ikey[j % ikeyLen])).ToString();
                    j += i + 1;
                }
                if (date != keydate)
                    return false;
                // reconstruct ticks
                keysticks = "";
                j = 11;
                for (i = 0; i < sticks.Length; i++)
                {
                    keysticks += ((char)(ReadNext() - ikey[j % ikeyLen])).ToString();
                    j += i + 1;
                }
                if (sticks != keysticks)
                    return false;
                // reconstruct address
                address = "";
                // address takes every remaining group and is not compared with any file field.
                j = 11;
                i = 0;
                while (ki < key.Length)
                {
                    address += ((char)(ReadNext() - ikey[j % ikeyLen])).ToString();
                    j += i + 1;
                    i++;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    /**********************************************************************
    read data from license
    **********************************************************************/
        private static uint ReadNext()
        {
            string s = key.Substring(ki, 4);
            ki += 4;
            return uint.Parse(s, NumberStyles.HexNumber);
        }
    /**********************************************************************/

        private static string key = "";
        public static string name = "";
        private static string keyname = "";
        private static string address = "";
        public static string email = "";
        private static string keymail = "";
        public static string date = "";
        private static string keydate = "";
        private static string dummy = "";
        private static string sticks = "";
        private static string keysticks = "";
        private static uint[] ikey = null;
    }
}
