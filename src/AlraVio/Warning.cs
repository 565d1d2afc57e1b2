/*
 * Keeps one warning text for display, in German when the window's tooltip region is "German" and
 * in English otherwise. Setting message looks the warning up in the matching list and stores it
 * with a language prefix through text. The text setter raises IsMessage for any non-empty value.
 * ClearMsg resets the message and then lowers IsMessage.
 */
using System.Collections.Generic; 

namespace AlraVio
{
    public enum Warnings
    {
        /// <summary>
        /// Nil has no entry in either list.
        /// </summary>
        Nil = -1,
        RadMode = 0,    // Electric 
        DegMode   // geometry
    }

    public struct WarnItem
    {
        public Warnings item;
        public string text;

    }    

    public static class Warning
    {
        public static bool IsMessage { get; set; } = false;
        private static string _text = "";

        /// <summary>
        /// Write-only. When nothing matches, List.Find returns a default WarnItem whose text is
        /// null, so Nil leaves only the prefix, e.g. "Warning: " with nothing after it.
        /// </summary>
        public static Warnings message
        {
            set
            {
                if (Global.window.toolTipRegion == "German")
                {
                    WarnItem p = textGer.Find(x => x.item.Equals(value));
                    text = "Warnung: " + p.text;
                }
                else
                {
                    WarnItem p = textEng.Find(x => x.item.Equals(value));
                    text = "Warning: " + p.text;
                }
            }
        }

        public static string text
        {
            get { return _text; }
            // Any non-empty value, even a bare prefix, sets IsMessage.
            set { IsMessage = (value != ""); _text = value; }
        }

        public static void ClearMsg()
        {
            message = Warnings.Nil;
            // Must follow the assignment above, which stores the non-empty prefix and so turns
            // IsMessage back on; text keeps that prefix.
            IsMessage = false;
        }


        private static List<WarnItem> InitEng()
        {
            List<WarnItem> o = new List<WarnItem>();
            o.Add(new WarnItem { item = Warnings.RadMode, text = "The function \"Electric\" expect angle arguments in Radian (RAD)" });
            o.Add(new WarnItem { item = Warnings.DegMode, text = "The \"Geometry\" function expect angle arguments in Degree (DEG)" });
            return o;
        }
        /// <summary>
        /// Built once at type initialization, with one entry per warning other than Nil.
        /// </summary>
        private static List<WarnItem> textEng = InitEng();

        private static List<WarnItem> InitGer()
        {
            List<WarnItem> o = new List<WarnItem>();
            o.Add(new WarnItem { item = Warnings.RadMode, text = "Die Funktion \"Electric\" erwartet Winkelangaben im Radiant Modus (RAD)" });
            o.Add(new WarnItem { item = Warnings.DegMode, text = "Die \"Geometrie\" Funktion erwarten Winkelangaben im Winkel Modus (DEG)" });
            return o;
        }
        private static List<WarnItem> textGer = InitGer(); 
    }
}
