/*
 * Main window logic covering command wiring, document backups, the start window and text-box
 * lookup. InitRoutedCommands calls one initializer per command, and InitCommandOpen shows the
 * pattern: add a key gesture, create a CommandBinding, attach Executed and CanExecute handlers,
 * and register it on the window. StoreBackup and SaveBackup share the backup stream, so a snapshot
 * must be stored before it can be written to disk. The start window opened by ShowStartFrame is
 * closed the first time the main window gets focus.
 */
using Microsoft.VisualBasic;
using Microsoft.Win32;
using AlraVio.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace AlraVio
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        private CommandBinding bindingOpen;
        public const string reopenFileName = "_rcp.xrcc";
        private CommandBinding bindingReopen;
        public CommandBinding bindingSave;
        private CommandBinding bindingSendToBack;

        private CommandBinding bindingUndo;

        private CommandBinding bindingRedo;

        private CommandBinding bindingCut;

        private CommandBinding bindingCopy;

        private CommandBinding bindingPaste;

        private CommandBinding bindingDeleteSelection;

        private CommandBinding bindingPasteImage;
        private CommandBinding bindingChartsNewChart;
        private CommandBinding bindingNewSlider;

        private CommandBinding bindingDeleteBox;

        private CommandBinding bindingImageOriginalSize;

        private CommandBinding bindingImageMaintainRatio;

        public CommandBinding bindingCalculate;
        public CommandBinding bindingClearAll;

        public CommandBinding bindingDeleteResults;

        private CommandBinding bindingStopCalculation;
        private static string _FormatString;

        private CommandBinding bindingSetRemark;

        private CommandBinding bindingClearRemark;

        private CommandBinding bindingSliderDelete;

        private CommandBinding bindingSliderAutocalc;

        private CommandBinding bindingNewLabel;

        private CommandBinding bindingLabelText;
        private CommandBinding bindingLabelRotationAngle;
        private CommandBinding bindingDeleteLabel;

        /// <summary>
        /// The IsCalculator setting is read on every call, so changing it switches which box later
        /// callers get without any other update.
        /// </summary>
        public static MathBox GetMathBox()
        {
            if (AlraVio.Properties.Settings.Default.IsCalculator)
            {
                return Global.calculatorBox;
            }
            else
            {
                return Global.actualMathBox;
            }
        }

        /// <summary>
        /// Each call replaces the earlier snapshot with a new in-memory copy of the document
        /// written by Store.SaveFile.
        /// </summary>
        public void StoreBackup()
        {
            backup = new MemoryStream();
            Store.SaveFile(backup);
        }

        /// <summary>
        /// StoreBackup must have run first, or backup is null. FileMode.Create overwrites an
        /// existing file at fileName, and the finally block closes the file even if the copy
        /// throws.
        /// </summary>
        public void SaveBackup(string fileName)
        {
            Stream backupFile = new FileStream(fileName, FileMode.Create); // do not use "using" for the file 
            try
            {
                // CopyTo starts at the current position, so rewinding makes sure the whole
                // snapshot is copied even after the stream has been written to its end.
                backup.Position = 0;
                backup.CopyTo(backupFile);
            }
            finally
            {
                backupFile.Dispose();
            }
        }

        private StartButtonHandler StartButtonHnd;

        /// <summary>
        /// Setting startFrame to null after closing it makes later focus events skip this block and
        /// keeps Close from being called twice.
        /// </summary>
        private void MainWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            if (startFrame != null)
            {
                startFrame.Close();
                startFrame = null;
            }
        }

        /// <summary>
        /// Show is modeless, so the start window stays up until MainWindow_GotFocus closes it.
        /// </summary>
        private void ShowStartFrame()
        {
            startFrame = new StartWindow();
            startFrame.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            startFrame.Show();
        }

        public Form1 form; // This defines a Form1 type object named "form"

        public EVH evh;

        public string fileName;

        public const int ToolTipShowDelay = 1000;

        private StartWindow startFrame;

        /// <summary>
        /// The size is fixed at 30, so any index outside 0 to 29 throws.
        /// </summary>
        public bool[] ComboBoxPrefixNameChecked = new bool[30];

        private FileStream readFile;

        public static RibbonToolTip CutToolTip;

        /// <summary>
        /// This is a relative path, so wherever it is used it resolves against the process's
        /// current directory.
        /// </summary>
        private const string configPath = "Tools\\Settings\\user.config";

        private static System.Drawing.Printing.PrinterSettings defaultPrinterSettings = new System.Drawing.Printing.PrinterSettings();

        /// <summary>
        /// The bindings only work after this runs. Calling it twice would add duplicate gestures
        /// and bindings, because InitCommandOpen, for example, adds to the collections each time
        /// without checking.
        /// </summary>
        public void InitRoutedCommands()
        {
            InitCommandOpen();
            InitCommandReopen();
            InitCommandSave();
            InitCommandUndo();
            InitCommandRedo();
            InitCommandCut();
            InitCommandCopy();
            InitCommandPaste();
            InitCommandDeleteSelection();
            InitCommandNewChartBox();
            InitCommandNewSlider();
            InitCommandPasteImage();
            InitCommandDeleteBox();
            InitCommandImageOriginalSize();
            InitCommandImageMaintainRatio();
            InitCommandSetRemark();
            InitCommandClearRemark();
            InitCommandCalculate();
            InitCommandClearAll();
            InitCommandReset();
            InitCommandStopCalculation();
            InitSendToBack();
            InitCommandSliderAutoCalc();
            InitCommandSliderDelete();
            InitCommandNewLabel();
            InitCommandLabelRotationAngle();
            InitCommandDeleteLabel();
            InitCommandLabelText();
        }

        private void InitCommandOpen()
        {
            // The gesture goes onto the command object itself, so it applies wherever CommandOpen
            // is bound, not only in this window.
            CommandOpen.InputGestures.Add(KeyGestureAltControlO);
            bindingOpen = new CommandBinding(CommandOpen);
            bindingOpen.Executed += new ExecutedRoutedEventHandler(this.CommandFileOpen_Executed);
            bindingOpen.CanExecute += new CanExecuteRoutedEventHandler(this.CommandFileOpen_CanExecute);
            base.CommandBindings.Add(bindingOpen);
        }

        private void CommandFileOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF asks this again as the UI state changes, so the open command stays disabled
            // while CanOpenFile is false.
            e.CanExecute = CanOpenFile;
        }

        /// <summary>
        /// The current text box is reused only if it exists and is empty. For example, a box
        /// holding "abc" has TextLength 3, so a new box is created and focused. If NewTextbox
        /// returns null, the old box is returned, and it may be null.
        /// </summary>
        private System.Windows.Forms.RichTextBox GetTextBox()
        {
            System.Windows.Forms.RichTextBox edit = Global.actualTextBox;
            if (edit == null || edit.TextLength != 0)
            {
                EditBox editBox = NewTextbox();
                if (editBox != null)
                {
                    edit = editBox.edit;
                    if (edit.CanFocus) { edit.Focus(); }
                }
                // This flag is set whenever a new box was requested, even if NewTextbox returned
                // null.
                Global.fileChanged = true;
            }
            // BringToFront raises the box above overlapping controls so the text the caller writes
            // is visible.
            if (edit != null) { edit.BringToFront(); }
            return edit;
        }

        // Debugger Buttones:
        private CommandBinding bindingDebuggerOpen;
        private CommandBinding bindingDebuggerStepOver;
        private CommandBinding bindingDebuggerStepInto;
        private CommandBinding bindingDebuggerIgnoreBreak;
        private CommandBinding bindingDebuggerRun;
        private CommandBinding bindingDebuggerClose;
    }
}
