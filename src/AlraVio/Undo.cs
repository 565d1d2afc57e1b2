/*
 * Keeps a ring of up to 200 saved page snapshots so the page can be stepped back and forth.
 * StorePage writes a snapshot into the slot at index through Store.SaveFile and advances index.
 * ReadUndo and ReadRedo reload a slot through Store.LoadFile and then dispose the boxes that were
 * on the page before. index is the slot after the state on screen, topIndex the end of what redo
 * may reach, and botIndex the oldest slot still held. Reset must run before the first undo, since
 * it stores the page as the first state and sets both locks.
 */
using System;
using System.IO;
using System.Windows.Controls.Ribbon;
using System.Windows;
using System.Windows.Forms;

namespace AlraVio
{
    public static class Undo
    {
        private static MemoryStream[] buffer = new MemoryStream[200];
        /// <summary>
        /// index is the next slot to write, one past the state on screen; topIndex is one past the
        /// newest state redo may return to; botIndex is the oldest slot undo may return to.
        /// </summary>
        private static int index = 0,
                           topIndex = 0,
                           botIndex = 0;
        /// <summary>
        /// ReadUndo and ReadRedo hold this true while they delete results and load, so any
        /// StorePage call made meanwhile adds no snapshot.
        /// </summary>
        public static bool disabled = false;
        /// <summary>
        /// While a lock is true, the matching Read call only beeps and returns.
        /// </summary>
        private static bool undoLock = true,
                            redoLock = true;

        public static bool CanUndo
        {
            get { return !undoLock; }
        }

        public static bool CanRedo
        {
            get { return !redoLock; }
        }

        // the page as it is now is the first state: undo goes back no further
        public static void Reset()
        {
            index = 0;
            topIndex = 0;
            botIndex = 0;
            disabled = false;
            // Saves into slot 0 and leaves index and topIndex at 1; the locks are set afterwards
            // because StorePage clears undoLock.
            StorePage();
            undoLock = true;
            redoLock = true;
        }

        /// <summary>
        /// Moves index forward one slot, wrapping 199 to 0. With setLimits a new state was written,
        /// so redo is cut off at the new index. When index reaches botIndex, the oldest slot is
        /// next to be overwritten, so botIndex moves on, wrapping the same way.
        /// </summary>
        private static void IncIndex(bool setLimits)
        {
            index++;
            if (index >= buffer.Length) index = 0;
            if (setLimits)
            {
                topIndex = index;
                if (botIndex == index) botIndex++;
                if (botIndex >= buffer.Length) botIndex = 0;
            }
        }
//=====================================================================

        private static void DecIndex(int n)
        {
            while (n > 0)
            {
                index--;
                if (index < 0) index = buffer.Length - 1;
                n--;
            }
        }

        public static void StorePage()
        {
            if (disabled) return;
            try
            {
                buffer[index] = new MemoryStream();
                Store.SaveFile(buffer[index]);
                // A new snapshot drops any redo states past it, since IncIndex(true) moves
                // topIndex to the new index.
                IncIndex(true);
                undoLock = false;
                redoLock = true;
            }
            catch (Exception e)
            {
                // On failure index is not advanced and the locks stay as they were; the status
                // text starts with 3033 and a colon.
                MainWindow.statusText = 3033.ToString("#:") + e.Message;  
            }
        }
//=====================================================================

        private static void ClearPage(Box box)
        {
            // Walks the chain through next, taking the following box before the current one is
            // disposed.
            while (box != null)
            {
                Box nextBox = box;
                box = box.next;
                Global.mainPanel.Controls.Remove(nextBox);
                // A result box may have an undocked form, which is closed along with it.
                if (nextBox.boxType == BoxType.btResult)
                    if (((ResultBox)nextBox).formUndock != null)
                        ((ResultBox)nextBox).formUndock.Close();
                nextBox.Dispose();
            }
        }
//=====================================================================

        private static void ClearActualBoxes()
        {
            // Also drops Global.boxList, so the old chain stays reachable only through the
            // caller's local copy.
            Global.actualEditBox = null;
            Global.actualMathBox = null;
            Global.actualChartBox = null;
            Global.actualImageBox = null;
            Global.actualLabelBox = null;
            Global.actualProgramBox = null;
            Global.actualResultBox = null;
            Global.boxList = null;
        }
//=====================================================================

        public static void ReadUndo()
        {
            if (undoLock)
            {
                System.Console.Beep();
                return;
            }

            disabled = true;
            Global.window.CommandDeleteResults_Execute(null, null);
            // index is one past the state on screen, so stepping back two reaches the state before
            // it; e.g. after Reset and one edit index is 2, and slot 0 is loaded.
            DecIndex(2);
            try
            {
                // The old chain is saved before ClearActualBoxes nulls Global.boxList, and it is
                // disposed only after LoadFile returns.
                Box trashList = Global.boxList;
                ClearActualBoxes();
                // Rewinds the stream that SaveFile left at its end.
                buffer[index].Position = 0;
                Store.LoadFile(buffer[index]);
                ClearPage(trashList);
            }
            catch (Exception e)
            {
                MainWindow.statusText = 3030.ToString("#:") + e.Message;
                System.Console.Beep();
            }
            // Once the oldest held state is loaded, no further undo is allowed; these index steps
            // also run after a failed load.
            if (index == botIndex)
                undoLock = true;
            // Leaves index one past the loaded state, so a later StorePage overwrites the undone
            // slot and cuts off redo; in the example index becomes 1, and redo would load slot 1.
            IncIndex(false);
            redoLock = false;
            if (Global.mainPanel.CanFocus)
                Global.mainPanel.Focus();
            disabled = false;
        }

        public static void ReadRedo()
        {
            if (redoLock)
            {
                System.Console.Beep();
                return;
            }
            disabled = true;
            Global.window.CommandDeleteResults_Execute(null, null);
            try
            {
                Box trashList = Global.boxList;
                ClearActualBoxes();
                // index already points at the state undone last, so it is loaded without stepping
                // back.
                buffer[index].Position = 0;
                Store.LoadFile(buffer[index]);
                ClearPage(trashList);
            }
            catch (Exception e)
            {
                MainWindow.statusText = 3031.ToString("#:") + e.Message;
                System.Console.Beep();
            }
            IncIndex(false);
            // Redo stops once index reaches topIndex, the slot after the newest stored state.
            redoLock = (index == topIndex);
            undoLock = false;
            if (Global.mainPanel.CanFocus)
                Global.mainPanel.Focus();
            disabled = false;
        }
    }
}
