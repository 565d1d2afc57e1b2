/*
 * Holds one status-line text per Msg value; each lookup through toString also puts that text on
 * the main window's status line.
 */
namespace AlraVio
{
    /// <summary>
    /// General messages of the worksheet, shown on the status line.
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// Sized by mbHigh, so each Msg value below mbHigh has a slot; a slot that is never set
        /// stays null.
        /// </summary>
        private string[] text = new string[(int)Msg.mbHigh];

        public Messages()
        {
            text[(int)Msg.mbPageLock] = "Page locked! Remove page lock and repeat.";
            text[(int)Msg.mbLineToLong] = "Line too long";
            text[(int)Msg.mbCellLock] = "Cell locked";
            text[(int)Msg.mbTooManyRoots] = "Too many root levels";
            text[(int)Msg.mbRootParentErr] = "Root without parent line";
            text[(int)Msg.mbInvalidPos] = "Invalid position";
            text[(int)Msg.mbUser] = "";
        }

        public string toString(Msg m)
        {
            string s = text[(int)m];
            // Fetching a message and showing it are the same call.
            MainWindow.statusText = s;
            return s;
        }
    }
}
