/*
 * The quantities table keeps result formats, each FormatNode storing a display mode, digit count,
 * prefixes, preferred unit and format text for one variable name. Groups and entries are held in
 * two lists joined by group name, and the static constructor creates Local and Custom before it
 * merges in the groups of the XML file. GetGroupList and GetItemsList give each node a numeric
 * key, group position shifted 16 bits plus entry position, which the Find*Index methods decode
 * again. SetResult and ResetResult share one static set of saved values, so each SetResult needs
 * its ResetResult before the next SetResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AlraVio
{
    /// <summary>
    /// One entry of the quantities table: the result format of a variable (nodeName), or, in the
    /// group list, a group itself. index is the key the quantities table gives it: the group's
    /// position shifted 16 bits left, or the entry's position in its group.
    /// </summary>
    public class FormatNode
    {
        /// <summary>
        /// For an entry this is the variable name; for a group it is the group's own name, which
        /// groupName repeats.
        /// </summary>
        public string nodeName = "";
        public string groupName = "";
        public string text = "";
        public string format = "";
        public string unitName = "";
        public bool Enabled = true;
        public DisplayMode mode = DisplayMode.Float;
        public DisplaySubMode subMode = DisplaySubMode.Nil;
        public int places = 2;
        public Prefix prefixStart = Prefix.Nil;
        public Prefix prefixEnd = Prefix.Nil;
        /// <summary>
        /// Recomputed each time GetGroupList or GetItemsList runs, so a key is valid only until
        /// groups or entries are added or removed.
        /// </summary>
        public int index = 0;
    }

    /// <summary>
    /// The quantities table: result formats grouped by name. "Local" holds the formats of the
    /// worksheet and is emptied with it, "Custom" the entries the user copied. The table is read
    /// from Tools/Formats.xml on first use and written back when the program closes.
    /// </summary>
    public static class FormatList
    {
        /// <summary>
        /// A relative path, so it is resolved against the process's current directory.
        /// </summary>
        public static string fileName = "Tools/Formats.xml";
        /// <summary>
        /// TextBoxEscHandler acts only while this is true and clears it after converting one
        /// character.
        /// </summary>
        public static bool DoChangeChar = false;

        /// <summary>
        /// The order of groups sets both the search order of FindSymbol and the high half of each
        /// key.
        /// </summary>
        private static List<FormatNode> groups = new List<FormatNode>();
        private static List<FormatNode> items = new List<FormatNode>();

        // the settings of the result box that SetResult changed
        private static DisplayMode saveMode;
        /// <summary>
        /// One set of saved values serves every result box, so a second SetResult before
        /// ResetResult would overwrite the first box's saved settings.
        /// </summary>
        private static DisplaySubMode saveSubMode;
        private static int saveFix, saveFloat;
        private static Prefix saveStart, saveEnd;
        private static Unit saveUnit;
        private static string saveFormat;

        /// <summary>
        /// Local and Custom are added before the file is read, so they keep positions 0 and 1, and
        /// a file group of the same name merges into them rather than doubling.
        /// </summary>
        static FormatList()
        {
            AddGroup("Local");
            AddGroup("Custom");
            ReadXml();
        }

        private static FormatNode AddGroup(string name)
        {
            // Group names are unique: an existing group is returned unchanged, Enabled flag
            // included.
            FormatNode g = groups.Find(x => x.nodeName == name);

            if (g == null)
            {
                g = new FormatNode();
                g.nodeName = name;
                g.groupName = name;
                groups.Add(g);
            }
            return g;
        }

        public static List<FormatNode> GetGroupList()
        {
            // e.g. the third group (i = 2) gets key 2 << 16 = 0x20000.
            for (int i = 0; i < groups.Count; i++)
                groups[i].index = i << 16;
            // A copy of the list is returned, so callers cannot reorder the table, though they
            // share the nodes.
            return new List<FormatNode>(groups);
        }

        public static List<FormatNode> GetItemsList(string groupName)
        {
            // Entries keep the order in which they were added, and each index becomes the entry's
            // position within its group.
            List<FormatNode> l = items.FindAll(x => x.groupName == groupName);

            for (int i = 0; i < l.Count; i++)
                l[i].index = i;
            return l;
        }

        public static List<string> GetItemsNameList(string groupName)
        {
            return GetItemsList(groupName).ConvertAll(x => x.nodeName);
        }

        public static FormatNode FindGroupIndex(int key)
        {
            // Bits 16 to 30 give the group position, so i is never negative; e.g. key 0x20003
            // selects group 2.
            int i = (key & 0x7fff0000) >> 16;

            if (i < groups.Count) return groups[i];
            return null;
        }

        public static FormatNode FindItemIndex(int key)
        {
            FormatNode g = FindGroupIndex(key);
            List<FormatNode> l;

            if (g == null) return null;
            l = GetItemsList(g.nodeName);
            // The low 16 bits give the entry position: key 0x20003 gives the fourth entry of group
            // 2, or null if that group has fewer than four. GetItemsList also renumbers the
            // entries' index as a side effect.
            if ((key & 0xffff) < l.Count) return l[key & 0xffff];
            return null;
        }

        public static void AddFormat(string groupName, string nodeName, string text, bool enabled,
            DisplayMode mode, DisplaySubMode subMode, int places, string unitName, string format,
            Prefix prefixStart, Prefix prefixEnd)
        {
            FormatNode fn;

            // The group is created on demand, and an existing entry with the same group and name
            // is updated in place instead of being added a second time.
            AddGroup(groupName);
            fn = items.Find(x => x.groupName == groupName && x.nodeName == nodeName);
            if (fn == null)
            {
                fn = new FormatNode();
                fn.groupName = groupName;
                fn.nodeName = nodeName;
                items.Add(fn);
            }
            fn.text = text;
            fn.Enabled = enabled;
            fn.mode = mode;
            fn.subMode = subMode;
            fn.places = places;
            fn.unitName = unitName;
            fn.format = format;
            fn.prefixStart = prefixStart;
            fn.prefixEnd = prefixEnd;
        }

        public static void RemoveNode(string groupName, string nodeName)
        {
            // Removes every entry matching both names, does nothing for an unknown name, and
            // leaves the group in place even when it is empty.
            items.RemoveAll(x => x.groupName == groupName && x.nodeName == nodeName);
        }

        public static void ClearFormatList(string groupName)
        {
            // Only the entries go; the group stays in the list with its position and key
            // unchanged.
            items.RemoveAll(x => x.groupName == groupName);
        }

        // The format of a variable: the first enabled entry of that name in an enabled group.
        public static FormatNode FindSymbol(string name)
        {
            // Groups are searched in list order, Local first, then Custom, then groups from the
            // file, so a disabled entry or disabled group lets a later group's entry of the same
            // name win.
            foreach (FormatNode g in groups)
            {
                if (!g.Enabled) continue;
                FormatNode fn = items.Find(x => x.groupName == g.nodeName && x.nodeName == name && x.Enabled);
                if (fn != null) return fn;
            }
            return null;
        }

        // Gives the result box the format of fn; ResetResult sets back what it had.
        public static FormatNode SetResult(ref ResultBox rb, FormatNode fn, bool hasUnit)
        {
            Token u;

            // Every setting is saved before any is changed, so ResetResult can restore them all
            // even when fn leaves some untouched.
            saveMode = rb.displayMode;
            saveSubMode = rb.displaySubMode;
            saveFix = rb.fixDigits;
            saveFloat = rb.floatDigits;
            saveStart = rb.aPrefix;
            saveEnd = rb.ePrefix;
            saveUnit = rb.PreferUnit;
            saveFormat = rb.FormatText;

            rb.displayMode = fn.mode;
            rb.displaySubMode = fn.subMode;
            // places fills only the digit count of the chosen mode; e.g. mode Fix with places 3
            // sets fixDigits to 3 and leaves floatDigits as it was.
            if (fn.mode == DisplayMode.Fix) rb.fixDigits = fn.places;
            else rb.floatDigits = fn.places;
            // Prefixes change only when fn names a start prefix, and then prefixEnd is copied
            // along with it even if it is Nil.
            if (fn.prefixStart != Prefix.Nil)
            {
                rb.aPrefix = fn.prefixStart;
                rb.ePrefix = fn.prefixEnd;
            }
            // The preferred unit is looked up by name among the worksheet's tokens and applied
            // only when the result has a unit and that token has one.
            if (hasUnit && fn.unitName != "")
            {
                u = ListTools.gridList.SearchToken(fn.unitName);
                if (u != null && u.unit != null) rb.PreferUnit = u.unit.Clone();
            }
            if (fn.format != "") rb.FormatText = fn.format;
            return fn;
        }

        public static void ResetResult(ref ResultBox rb, FormatNode fn)
        {
            rb.displayMode = saveMode;
            rb.displaySubMode = saveSubMode;
            rb.fixDigits = saveFix;
            rb.floatDigits = saveFloat;
            // Prefixes are restored under the same test SetResult used, so fn must be the node
            // that was passed to it.
            if (fn.prefixStart != Prefix.Nil)
            {
                rb.aPrefix = saveStart;
                rb.ePrefix = saveEnd;
            }
            // PreferUnit and FormatText are compared with the saved values rather than tested
            // against fn, so they are restored whichever path SetResult took.
            if (rb.PreferUnit != saveUnit) rb.PreferUnit = saveUnit;
            if (rb.FormatText != saveFormat) rb.FormatText = saveFormat;
        }

        // After Esc, the next character typed into a text box of the table becomes the symbol
        // character of that key, as in the math box.
        public static void TextBoxEscHandler(object sender)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            int p;

            if (!DoChangeChar || tb == null) return;
            p = tb.CaretIndex;
            // The character left of the caret is the one just typed; e.g. with text "ab" and caret
            // 2, 'b' is replaced by what AsciiToUnicode returns for Esc followed by 'b'.
            if (p > 0 && p <= tb.Text.Length)
            {
                // The flag is cleared only when a character is actually replaced, so with the
                // caret at 0 it stays set for the next character.
                DoChangeChar = false;
                tb.Text = tb.Text.Substring(0, p - 1) + Tools.AsciiToUnicode("\u001B" + tb.Text[p - 1]) + tb.Text.Substring(p);
                // The caret returns to p, limited to the new length because the replacement can
                // change the length of the text.
                tb.CaretIndex = Math.Min(p, tb.Text.Length);
            }
        }

        //------------------------------------------------------------

        private static void ReadXml()
        {
            FormatNode g = null;
            XmlReaderSettings rs = new XmlReaderSettings();

            // Without a file the table keeps only the two built-in groups.
            if (!File.Exists(fileName)) return;
            // Character checking is off here as in WriteXml, so both sides accept the same
            // characters.
            rs.CheckCharacters = false;
            try
            {
                using (XmlReader r = XmlReader.Create(fileName, rs))
                {
                    while (r.Read())
                    {
                        if (r.NodeType != XmlNodeType.Element) continue;
                        // An Item belongs to the most recent Group before it, and Items before any
                        // Group are skipped because g is still null.
                        if (r.Name == "Group")
                        {
                            g = AddGroup(r.GetAttribute("name"));
                            // Only the literal "false" disables; a missing attribute reads as null
                            // and counts as enabled.
                            g.Enabled = r.GetAttribute("enabled") != "false";
                        }
                        else if (r.Name == "Item" && g != null)
                        {
                            // mode, subMode and both prefix attributes must name enum values;
                            // otherwise Enum.Parse throws, the catch below ends the read, and
                            // entries read before that item are kept.
                            AddFormat(g.nodeName, r.GetAttribute("symbol"), r.GetAttribute("text") ?? "",
                                r.GetAttribute("enabled") != "false",
                                (DisplayMode)Enum.Parse(typeof(DisplayMode), r.GetAttribute("mode")),
                                (DisplaySubMode)Enum.Parse(typeof(DisplaySubMode), r.GetAttribute("subMode")),
                                Convert.ToInt32(r.GetAttribute("places")), r.GetAttribute("unit") ?? "",
                                r.GetAttribute("format") ?? "",
                                (Prefix)Enum.Parse(typeof(Prefix), r.GetAttribute("prefixStart")),
                                (Prefix)Enum.Parse(typeof(Prefix), r.GetAttribute("prefixEnd")));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void WriteXml()
        {
            XmlWriterSettings ws = new XmlWriterSettings();

            ws.CheckCharacters = false;
            ws.Indent = true;
            // Any exception during the save ends it without a message.
            try
            {
                // For "Tools/Formats.xml" the folder "Tools" is created first, while a bare file
                // name gives "" and needs no folder.
                if (Path.GetDirectoryName(fileName) != "")
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                using (XmlWriter w = XmlWriter.Create(fileName, ws))
                {
                    w.WriteStartDocument();
                    w.WriteStartElement("FormatList");
                    foreach (FormatNode g in groups)
                    {
                        // the formats of the worksheet are not kept with the program
                        if (g.nodeName == "Local") continue;
                        w.WriteStartElement("Group");
                        w.WriteAttributeString("name", g.nodeName);
                        w.WriteAttributeString("enabled", g.Enabled ? "true" : "false");
                        // Entries are written in list order and read back through AddFormat, so
                        // the order within each group survives a save and reload.
                        foreach (FormatNode fn in items.FindAll(x => x.groupName == g.nodeName))
                        {
                            w.WriteStartElement("Item");
                            w.WriteAttributeString("symbol", fn.nodeName);
                            w.WriteAttributeString("text", fn.text);
                            w.WriteAttributeString("enabled", fn.Enabled ? "true" : "false");
                            w.WriteAttributeString("mode", fn.mode.ToString());
                            w.WriteAttributeString("subMode", fn.subMode.ToString());
                            w.WriteAttributeString("places", fn.places.ToString());
                            w.WriteAttributeString("unit", fn.unitName);
                            w.WriteAttributeString("format", fn.format);
                            w.WriteAttributeString("prefixStart", fn.prefixStart.ToString());
                            w.WriteAttributeString("prefixEnd", fn.prefixEnd.ToString());
                            w.WriteEndElement();
                        }
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndDocument();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
