/*
 * Handles licensing for the application: trial sign-up, e-mail registration and license activation
 * by posting form data to a registration server, then checking and storing the key the server
 * returns. Each request sends a machine key built from BIOS registry values, with
 * GenerateHardwareId filling the shared buffer before HardwareIdToHex encodes it. A returned key
 * is accepted only if CalcValitation finds that its checksum matches. Accepted keys and e-mail
 * addresses go into the application settings, where GetLicenseMode and CheckTrialState later read
 * them back to find the license mode and the days left.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace AlraVio
{
    public static class Register
    {
        /// <summary>
        /// Raw machine text shared between GenerateHardwareId, which writes it, and
        /// HardwareIdToHex, which reads it; it holds whatever the last RegistrationKey call
        /// produced.
        /// </summary>
        public static String buffer = "";
        private static string trialFileName = "AlvaDexMathTrial.txt";
        public static string emailAddress;

        /// <summary>
        /// Returns true only when the server answer passes both AnswerHandle and CalcValitation; in
        /// every other case resultText holds the reason, including the exception message when the
        /// request itself fails.
        /// </summary>
        public static bool TrialRegistration(string mail, ref string resultText)
        {
            string uriString = "";
            resultText = "";
            emailAddress = mail;
            WebClient wb = new WebClient();
            wb.Headers.Add("User-Agent", Global.userAgent);
            try
            {
                    uriString = "http://www.registration.example/reg/trialreg30calc2.php";
               
                NameValueCollection data = new NameValueCollection();
                data["email"] = mail;
                data["key"] = RegistrationKey();

                byte[] response = wb.UploadValues(uriString, "POST", data);
                string ansString = System.Text.Encoding.UTF8.GetString(response);
                wb.Dispose();
                wb = null;

                // AnswerHandle runs first, so error words such as "invalid" or "maxactiv" are
                // reported as such and are not passed to the key checksum.
                if (AnswerHandle(ansString, ref resultText))
                {
                    int versionComponents = 0;
                    if (CalcValitation(ansString, ref versionComponents))
                    {
                        // The answer is stored only after it validates, so a rejected answer
                        // leaves the earlier key in the settings.
                        Properties.Settings.Default.LicenseKey = ansString;
                        
                        Properties.Settings.Default.RegistedMail = mail;

                        resultText = "Trial mode aktivated!";
                    }
                    else
                    {
                        resultText = "Activation Error!";
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // wb is set to null after a successful dispose, so this check stops a second
                // dispose when the failure comes after the upload.
                if(wb != null) wb.Dispose();
                resultText = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Success depends only on the POST finishing without an exception; the server's reply is
        /// read but not checked, so any completed request reports "Registed !".
        /// </summary>
        public static bool EmailRegistration(string mail, out string resultText)
        {
            string uriString = "";
            resultText = "";
            emailAddress = mail;
            WebClient wb = new WebClient();
            wb.Headers.Add("User-Agent", Global.userAgent);
            try
            {
                // The Design version mode posts to a separate host; every other mode uses the
                // public registration address.
                if (Global.versionCtrl == VersionsControl.Design)
                {
                    uriString = "http://192.168.1.130/reg/reg3.php";
                }
                else
                {
                    uriString = "http://www.registration.example/reg/reg3.php";
                }
                NameValueCollection data = new NameValueCollection();
                data["email"] = mail;
                data["key"] = RegistrationKey();

                byte[] response = wb.UploadValues(uriString, "POST", data);
                string ansString = System.Text.Encoding.UTF8.GetString(response);
                wb.Dispose();

                resultText = "Registed !";
            }
            catch (Exception e)
            {
                resultText = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// GenerateHardwareId must run before HardwareIdToHex, because the encoder reads the static
        /// buffer that the generator fills.
        /// </summary>
        private static string RegistrationKey()
        {
            GenerateHardwareId();
            return HardwareIdToHex();
        }

        /// <summary>
        /// Joins four BIOS strings from the local machine hive in a fixed order; if the key cannot
        /// be opened, a fixed text is used instead, so the result is still the same on every run.
        /// </summary>
        private static void GenerateHardwareId()
        {
            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");

            if (rkey != null)
            {
                // A missing value casts to null, and string concatenation treats null as empty, so
                // absent entries simply add nothing.
                buffer = (string)rkey.GetValue("SystemFamily");
                buffer += (string)rkey.GetValue("SystemProductName");
                buffer += (string)rkey.GetValue("BIOSVendor");
                buffer += (string)rkey.GetValue("BaseBoardProduct");
                
            }
            else
            {
                buffer = "Auf dem Balkon steht ein Kaktus und der blueht";
            }
        }

        /// <summary>
        /// Turns each character into two hex digits and pads or cuts the result to exactly 64
        /// characters. For example, "AB" gives "1424" followed by 60 'F' characters, and any text
        /// longer than 32 characters is cut off after its first 32.
        /// </summary>
        private static String HardwareIdToHex()
        {
            String buf = "";

            for (int i = 0; i < buffer.Length; i++)
            {
                char v2 = buffer[i];
                buf += ValToHex(v2);
            }
            while (buf.Length < 64) buf += "F"; 
            return buf.Substring(0, 64);
        }

        /// <summary>
        /// Uses only the low byte of the character and writes the low nibble first, then the high
        /// one. For example, 'A' (0x41) becomes "14", not "41", and a character above 0xFF loses
        /// its upper bits.
        /// </summary>
        private static String ValToHex(char c)
        {
            String ret = "";
            int num = c & 0xf;
            if (num < 10) ret += ((char)(num + (int)'0')).ToString();
            else ret += ((char)(num - 10 + (int)'A')).ToString();

            num = (c & 0xf0) >> 4;
            if (num < 10) ret += ((char)(num + (int)'0')).ToString();
            else ret += ((char)(num - 10 + (int)'A')).ToString();
            return ret; 
        }

        /// <summary>
        /// Returns true only for a stored key that passes the checksum and still has days left; msg
        /// then holds the day count. An empty key sets the Shareware mode and returns false with no
        /// message.
        /// </summary>
        public static bool GetLicenseMode(out string msg, ref int licenseMode)
        {
            msg = "";
            licenseMode = 0;
            if (Properties.Settings.Default.LicenseKey != "")
            {
                if (CalcValitation(Properties.Settings.Default.LicenseKey, ref licenseMode))
                {
                    if (GetTrialDays(out msg))
                    {
                        return true;
                    }
                    else
                    {
                        msg = "Shareware license expired!";
                        return false;
                    }
                }
                else
                {
                    msg = "Invalid registration key!";
                    return false;
                }
            }
            else
            {
                licenseMode = (int)TrialMode.Shareware;
                return false;
            }
        }
        
        /// <summary>
        /// Only checked when the stored trial mode is Registrated; any other mode returns false
        /// with an empty text.
        /// </summary>
        public static bool CheckTrialState(out string text, ref int versionMode)
        {
            text = "";

            if (Properties.Settings.Default.TrialMode == (int)TrialMode.Registrated)
            {
                if (CalcValitation(Properties.Settings.Default.LicenseKey,ref versionMode))
                {
                    return GetTrialDays(out text);
                }
                else
                {
                    text = "Invalid registration key!";
                }
            }
            return false;           
        }

        /// <summary>
        /// Reads an expiry date from key characters 72 to 81, laid out as four year digits, a
        /// separator, two month digits, a separator and two day digits. The result is true when
        /// that date is today or later. Any parse or substring failure sets the text to "0", and
        /// diff stays -1, so the result is false.
        /// </summary>
        private static bool GetTrialDays(out string text)
        {
            int diff = -1;
            text = "";

            if (Properties.Settings.Default.LicenseKey.Length >= 76)
            {
                try
                {
                    string dstr = Properties.Settings.Default.LicenseKey.Substring(72, 10);

                    DateTime d1 = DateTime.Now;
                    DateTime d2 = new DateTime((Convert.ToInt32(dstr.Substring(0, 4))),
                                                  (Convert.ToInt32(dstr.Substring(5, 2))),
                                                  (Convert.ToInt32(dstr.Substring(8, 2))));
                    // TimeSpan.Days drops the fractional day, so an expiry later today gives 0 and
                    // still counts as valid.
                    diff = (d2 - d1).Days;
                    text = diff.ToString();
                }
                catch (Exception)
                {
                    text = "0";
                }
            }
            
            return diff >= 0 ? true : false;
        }

        /// <summary>
        /// A key is the first 91 characters followed by a decimal checksum. The 8 hex characters at
        /// offset 64 give the version components, for example "00000002" gives 2. Any key shorter
        /// than 91 characters, or with bad hex, ends in the catch and returns false.
        /// </summary>
        public static bool CalcValitation(string ret, ref int versionComponents)
        {
            string retStr = "";
            try
            {
                int lenBuffer = 91;
                String buf = ret.Substring(0, lenBuffer);
                string b64 = ret.Substring(lenBuffer);
                    int encodedStringLen = lenBuffer;
                    
                    UInt64 check = 0L;

                    // Walks the first 91 characters from the end, adds each digit and doubles the
                    // running sum at every index divisible by 3 while the sum is below one
                    // billion. For example, if the last three characters are "111", index 90 gives
                    // 1, doubled to 2, then index 89 gives 3 and index 88 gives 4.
                    for (int i = buf.Length - 1; i >= 0; i--)
                    {
                        if (buf[i] >= '0' && buf[i] <= '9')
                        {
                            check = check + (UInt64)(buf[i] - '0');
                        }

                        if (check < 1000000000 && i % 3 == 0)
                        {
                            check = check << 1;
                        }
                    }

                    String versionComponentsString = ret.Substring(64, 8);
                    versionComponents = Convert.ToInt32(versionComponentsString, 16);
                    retStr = check.ToString();

                    // The checksum text must equal the whole tail after character 91 exactly, so
                    // extra characters such as a trailing newline make the check fail.
                    return retStr == ret.Substring(encodedStringLen) ? true : false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the server's known error words to user messages and returns false for them; any
        /// other answer is treated as a key and returns true.
        /// </summary>
        private static bool AnswerHandle(string answer, ref string msgText)
        {
            switch (answer)
            {
                case "invalid":
                    msgText = "Registration error! Invalid email address";
                    return false;
                case "empty":
                    msgText = "Registration error! Invalid email address";
                    return false;
                case "invalidkey":
                    msgText = "Registration error! Invalid registration key";
                    return false;
                case "maxactiv":
                    msgText = "Activation error! Too many activations";
                    return false;
                case "expired":
                    msgText = "Activation error! Trial mode has been activated already";
                    return false;
                default:
                    // Also rejects answers that start with "expired" followed by more text. For
                    // answers shorter than seven characters, Substring throws, and the callers'
                    // catch blocks turn that into a failed result.
                    if (answer.Substring(0, 7) == "expired")
                    {
                        msgText = "Activation error! Trial mode has been activated already";
                        return false;
                    }
                    break;
            }
            return true;
        }
        
        public static bool ActivateLicense(string mail, string keyNumber, ref string msg)
        {

            string uriString = "";
            string ret = "";
            emailAddress = mail;
            WebClient wb = new WebClient();
            wb.Headers.Add("User-Agent", Global.userAgent);
            try
            {
                    uriString = "http://www.registration.example/reg/activate2calc.php";
                
                NameValueCollection data = new NameValueCollection();

                string pc = RegistrationKey();
                data["email"] = mail;
                data["regkey"] = keyNumber;
                data["pcid"] = pc;


                byte[] response = wb.UploadValues(uriString, "POST", data);
                string ansString = System.Text.Encoding.UTF8.GetString(response);
                // Removes one leading line feed so the checksum offsets line up; an empty reply
                // makes the index throw, which the catch handles.
                if (ansString[0] == '\x0A') ansString = ansString.Substring(1);

                wb.Dispose();

                if (AnswerHandle(ansString, ref msg))
                {
                    int versionComponents = 0;
                    
                    // The answer is stored before it is validated, so even a key that fails the
                    // checksum replaces the saved one.
                    Properties.Settings.Default.LicenseKey = ansString;

                    if (CalcValitation(ansString, ref versionComponents))
                    {
                        // The version components decoded from the key directly select the
                        // program's version mode.
                        Global.versionCtrl = (VersionsControl)versionComponents;

                        Properties.Settings.Default.RegistedMail = mail;

                        msg = "License activated !";
                    }
                    else
                    {
                        msg = "Invalid return code";
                    }
                }
            }
            catch (Exception e)
            {
                ret = e.Message;
                return false;
            }
            // Returns true whenever no exception occurs; whether activation actually succeeded is
            // given only by msg.
            return true;
        }

        public static bool CheckValidEmail(string mail, out string msg)
        {
            msg = "";
            int at = mail.IndexOf('@');
            if (at > 0)
            {
                int pnt = mail.IndexOf('.', at);
                if (pnt < at)
                {
                    msg = "Invalid email address!";
                    return false;
                }
            }
            else
            {
                msg = "Invalid email address!";
                return false;
            }
            return true;
        }
    }
}
