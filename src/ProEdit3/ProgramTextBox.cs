using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlraVio;

namespace ProEdit3
{
    /// <summary>
    /// The editor of a program box: a printable rich text box that colours its text by the
    /// HighlightDescriptors each time the text changes. Words are the runs of characters between
    /// the Seperators (white space always separates).
    /// </summary>
    public class ProgramTextBox : RichTextBoxPrintCtrl
    {
        public List<char> Seperators = new List<char>();

        public List<HighlightDescriptor> HighlightDescriptors = new List<HighlightDescriptor>();

        public bool FilterAutoComplete = false;

        private bool highlighting = false;

        private static readonly char[] eol = new char[] { '\r', '\n' };

        /// <summary>
        /// Column of the caret in its line.
        /// </summary>
        public int col
        {
            get
            {
                return SelectionStart - GetFirstCharIndexOfCurrentLine();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Colouring changes only the format, so the text change it may report is not passed on
            if (highlighting)
                return;

            Highlight();
            base.OnTextChanged(e);
        }

        // A new fore colour is given to the whole text, so the colouring is done again
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            Highlight();
        }

        /// <summary>
        /// Gives the whole text the box's colour and font, then the colour and font of each
        /// descriptor to the text that it matches; the selection and the scroll position stay, and
        /// the box is not redrawn until the end.
        /// </summary>
        public void Highlight()
        {
            highlighting = true;

            int selStart = SelectionStart;
            int selLength = SelectionLength;
            IntPtr scrollPos = Marshal.AllocCoTaskMem(8);
            NativeMethods.SendMessage(Handle, NativeMethods.EM_GETSCROLLPOS, IntPtr.Zero, scrollPos);
            NativeMethods.SendMessage(Handle, NativeMethods.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            SelectAll();
            SelectionColor = ForeColor;
            SelectionFont = Font;

            Scan(Text, HighlightDescriptors, Seperators, delegate(int start, int length, HighlightDescriptor hd)
            {
                Select(start, length);
                SelectionColor = hd.Color;
                if (hd.Font != null)
                    SelectionFont = hd.Font;
            });

            Select(selStart, selLength);
            NativeMethods.SendMessage(Handle, NativeMethods.EM_SETSCROLLPOS, IntPtr.Zero, scrollPos);
            Marshal.FreeCoTaskMem(scrollPos);

            NativeMethods.SendMessage(Handle, NativeMethods.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            Invalidate();

            highlighting = false;
        }

        /// <summary>
        /// Finds what the descriptors colour in text and calls mark(start, length, descriptor) for
        /// each piece, in text order. Each word is compared with the descriptors in their order and
        /// the first that matches it wins: a Word descriptor marks the word, a ToEOL descriptor
        /// marks from its token to the end of the line, a ToCloseToken descriptor from its token up
        /// to and with its close token (or to the end of the text). Tokens are compared ignoring
        /// case, as the scanner reads names.
        /// </summary>
        public static void Scan(string text, List<HighlightDescriptor> descriptors, List<char> seperators,
            Action<int, int, HighlightDescriptor> mark)
        {
            int i = 0;

            while (i < text.Length)
            {
                if (IsSeperator(text[i], seperators))
                {
                    i++;
                    continue;
                }

                int start = i;
                while (i < text.Length && !IsSeperator(text[i], seperators))
                    i++;
                string word = text.Substring(start, i - start);

                foreach (HighlightDescriptor hd in descriptors)
                {
                    int pos = Find(word, hd);
                    if (pos < 0)
                        continue;

                    if (hd.DescriptorType == DescriptorType.Word)
                    {
                        mark(start, word.Length, hd);
                    }
                    else
                    {
                        int from = start + pos;
                        int end;

                        if (hd.DescriptorType == DescriptorType.ToEOL)
                        {
                            end = text.IndexOfAny(eol, from);
                        }
                        else
                        {
                            end = text.IndexOf(hd.CloseToken, from + hd.Token.Length, StringComparison.OrdinalIgnoreCase);
                            if (end >= 0)
                                end += hd.CloseToken.Length;
                        }
                        if (end < 0)
                            end = text.Length;

                        mark(from, end - from, hd);
                        i = end;
                    }
                    break;
                }
            }
        }

        // Position of the descriptor's token in the word, or -1 when the word does not match
        private static int Find(string word, HighlightDescriptor hd)
        {
            switch (hd.DescriptorRecognition)
            {
                case DescriptorRecognition.WholeWord:
                    return string.Equals(word, hd.Token, StringComparison.OrdinalIgnoreCase) ? 0 : -1;
                case DescriptorRecognition.StartsWith:
                    return word.StartsWith(hd.Token, StringComparison.OrdinalIgnoreCase) ? 0 : -1;
                default:
                    return word.IndexOf(hd.Token, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static bool IsSeperator(char c, List<char> seperators)
        {
            return char.IsWhiteSpace(c) || seperators.Contains(c);
        }
    }
}
