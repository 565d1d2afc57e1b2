/*
 * Static access point for the single Debug window and for the enabled state of its four debug
 * commands. Show creates the window only when none exists, and the window's close handler clears
 * the reference again. EnableDebugMenues and DisableDebugMenues switch all four flags together
 * with Global.stopProgress. NumToString formats a Number's value for the value column of a list
 * row.
 */
using System.Windows;
using System.Drawing;
using System.Windows.Controls;

namespace AlraVio
{
    public static class DebugTools
    {
        public static Debug debug = null;

        public static Color panelLineColor = Color.FromArgb(41, 57, 128);

        public static bool StepIntoEnabled = false;
        public static bool StepOverEnabled = false;
        public static bool RunEnabled = false;
        public static bool IgnoreBreakEnabled = false;

        public static void Show()
        {

            if (debug == null)
            {
                debug = new Debug();
                // Clearing the reference on close makes IsOpen false and lets a later Show create
                // a fresh window.
                debug.FormClosed += (sender, e) => debug = null;
                debug.Show();
            }
        }

        public static void Hide()
        {
            if (debug != null)
            {
                debug.Close();
                debug = null;
            }
        }

        public static bool IsOpen
        {
            get
            {
                return debug != null;
            }
 
        }

        /// <summary>
        /// Called by every step and run handler in Debug, so the commands can't be used again until
        /// execution pauses.
        /// </summary>
        public static void DisableDebugMenues()
        {

            StepIntoEnabled = false;
            StepOverEnabled = false;
            RunEnabled = false;
            IgnoreBreakEnabled = false;
            Global.stopProgress = false;

        }

        public static void EnableDebugMenues()
        {

            StepIntoEnabled = true;
            StepOverEnabled = true;
            RunEnabled = true;
            IgnoreBreakEnabled = true;
            Global.stopProgress = true;
            // On each pause the local and global panels are emptied so they can be refilled with
            // current variables.
            if (debug != null)
            {
                debug.local.Clear();
                debug.global.Clear();
            }
        }

        public static string NumToString(Number n)
        {
            // Flags are tested in this order, so a Long or Real value wins over Decimal, String or
            // List. A list shows the word Field, and a Number with none of these flags shows an
            // empty string.
            if ((n.typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Real)) != 0)
                return n.val.ToString();
            else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
                return n.dec.ToString();
            else if ((n.typeFlag & NumTypeFlagSet.tfString) != 0)
                return n.text;
            else if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                return "Field";
            else
                return "";
        }

    }
}
