/*
 * Prints whichever workspace box is selected and routes the result-undock and debugger commands
 * for the main window. Image printing builds a PrintDocument whose PrintPage handler scales the
 * picture into the page margins. Text and math boxes print through their own Document objects once
 * the shared print dialog on Global.mainForm returns OK. Global selection flags and the actual*
 * references decide what each method acts on. Each debugger command reads its CanExecute from a
 * DebugTools flag and forwards Execute to DebugTools or its debug object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Forms.DataVisualization.Charting;

namespace AlraVio
{
/// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
        #region Printing

        /// <summary>
        /// Does nothing when no picture box is current. PrintPage is attached before the dialog
        /// opens, so pd.Print raises it to draw the page.
        /// </summary>
        private void PrintImageBox()
        {
            System.Windows.Forms.PictureBox pb = Global.actualPictureBox;
            if (pb != null)
            {
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintPage);

                // Saved page settings are applied only when present; otherwise the document keeps
                // its defaults.
                if (defaultPageSettings != null)
                    pd.DefaultPageSettings = defaultPageSettings;

                // Giving the dialog this document lets the printer chosen in the dialog apply to
                // pd.
                Global.mainForm.printDialog.Document = pd;

                if (Global.mainForm.printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Draws only while an image box is selected. Any exception is written to statusText
        /// instead of escaping into the print job.
        /// </summary>
        private void PrintPage(object o, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                if (Global.IsImageBoxSelected)
                {
                    System.Drawing.Image img = Global.actualPictureBox.Image;

                    System.Drawing.Rectangle sr = e.MarginBounds;
                    // Compares aspect ratios so the image fills the margin width or height without
                    // distortion, anchored at the margin's top-left. For a 400x200 image in
                    // 600x800 margins, 2 > 0.75, so the height becomes 200/400*600 = 300, giving a
                    // 600x300 rectangle.
                    if (img.Width / (double)img.Height > sr.Width / (double)sr.Height)
                    {
                        sr.Height = (int)(img.Height / (double)img.Width * sr.Width);
                    }
                    else
                    {
                        sr.Width = (int)(img.Width / (double)img.Height * sr.Height);
                    }
                    e.Graphics.DrawImage(img, sr);
                }
            }
            catch (Exception ex)
            {
                // The custom format "#:" turns 3002 into "3002:", which is prefixed to the
                // exception message.
                statusText = 3002.ToString("#:") + ex.Message;
            }
        }

        /// <summary>
        /// A program box takes precedence over a text box; returns null when neither is selected.
        /// </summary>
        private RichTextBoxPrintCtrl ActualTextBox()
        {
            RichTextBoxPrintCtrl actualTextBox = null;

            if (Global.IsProgramBoxSelected)
            {
                actualTextBox = Global.actualProgramTextBox;
            }
            else if (Global.IsTextBoxSelected)
            {
                actualTextBox = Global.actualTextBox;
            }

            return actualTextBox;
        }

        /// <summary>
        /// Returns true whenever rtb is non-null, whether or not the user confirmed the dialog. The
        /// dialog's printer settings are copied onto the document before printing.
        /// </summary>
        private bool PrintTextBox(RichTextBoxPrintCtrl rtb)
        {
            if (rtb != null)
            {
                if (Global.mainForm.printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ActualTextBox().Document.PrinterSettings = Global.mainForm.printDialog.PrinterSettings;
                    ActualTextBox().Document.Print();
                }
            }

            return rtb != null;
        }

        private void PrintMathBox()
        {
            // Assigning the math box's document to the dialog lets the user's printer choice apply
            // to that document directly.
            Global.mainForm.printDialog.Document = Global.actualMathBox.Document;

            if (Global.mainForm.printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Global.mainForm.printDialog.Document.Print();
            }
        }

        #endregion

        #region Commands

        #region MathResult


        /// <summary>
        /// Toggles undocking. When already undocked, results go back to the worksheet and the form
        /// is disposed and cleared. Otherwise a new form is created, and it is discarded at once if
        /// ShowResult reports failure.
        /// </summary>
        public void CommandMathResultUndock_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (Global.IsResultBoxSelected)
            {
                if (Global.actualResultBox.IsUndocked)
                {
                    Global.actualResultBox.formUndock.ResultToWorkSheet();
                    Global.actualResultBox.formUndock.Dispose();
                    Global.actualResultBox.formUndock = null;
                }
                else
                {
                    Global.actualResultBox.formUndock = new FormUndock();
                    if (!Global.actualResultBox.formUndock.ShowResult(Global.actualResultBox))
                    {
                      Global.actualResultBox.formUndock.Dispose();
                      Global.actualResultBox.formUndock = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Open is enabled only while the debugger is closed, and Close only while it is open, so
        /// exactly one of the two is available at any time.
        /// </summary>
        private void CommandDebuggerOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !DebugTools.IsOpen;
        }

        private void CommandDebuggerOpen_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.Show();
        }

        private void CommandDebuggerClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DebugTools.IsOpen;
        }

        private void CommandDebuggerClose_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.Hide();
        }

        /// <summary>
        /// The step, run and ignore-break commands follow the same pattern: a DebugTools flag
        /// enables each one, and Execute calls the matching handler on DebugTools.debug.
        /// </summary>
        private void CommandDebuggerStepInto_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DebugTools.StepIntoEnabled;
        }

        private void CommandDebuggerStepInto_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.debug.OnStepIntoClick();
        }

        private void CommandDebuggerStepOver_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DebugTools.StepOverEnabled;
        }

        private void CommandDebuggerStepOver_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.debug.OnStepOverClick();
        }

        private void CommandDebuggerRun_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DebugTools.RunEnabled;
        }

        private void CommandDebuggerRun_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.debug.OnRunClick();
        }

        private void CommandDebuggerIgnoreBreak_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DebugTools.IgnoreBreakEnabled;
        }

        private void CommandDebuggerIgnoreBreak_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            DebugTools.debug.OnIgnoreBreakClick();
        }

        #endregion

    }
}
