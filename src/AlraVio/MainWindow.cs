/*
 * Handles the main window's file, clipboard, undo and box-creation commands by turning each routed
 * command into calls on the globally selected box or on the page store. Each InitCommand method
 * attaches a CanExecute and an Executed handler to one command and registers the binding; some
 * also add keyboard gestures. The handlers read shared state in Global (the selected box of each
 * kind, page lock flags, the box linked list) and write to it when boxes are created or freed.
 * Loading a page hides the main panel, clears it, loads it through Store, resets Undo, recomputes
 * the panel layout and shows the panel again, in that order.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Printing;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Input;
using System.Windows.Media;
using WForms = System.Windows.Forms;

namespace AlraVio {
  public sealed partial class MainWindow {

    /// <summary>
    /// Opens a file chosen in a dialog and sends it to a loader picked by the file's extension, not
    /// by the dialog filter, so any filter can still load any supported type. The command parameter
    /// only picks the dialog filter: null or missing means "WorkSheet", and an unknown value leaves
    /// the filter empty. CanOpenFile is false while the dialog and the load run and is set back to
    /// true when the method ends.
    /// </summary>
    public void CommandFileOpen_Executed(object sender, ExecutedRoutedEventArgs e) {
      var parameter = e == null || e.Parameter == null ? "WorkSheet" : e.Parameter.ToString();
      CanOpenFile = false;
      RichTextBox rtb = null;
      var openFileDialog = new System.Windows.Forms.OpenFileDialog();

      openFileDialog.FileName = "";
      openFileDialog.InitialDirectory = ".\\";
      openFileDialog.Title = "Please select an file to load.";
      switch (parameter) {
        case "WorkSheet":
          // Only non-free versions also offer the program file (.xrcm) filter entry.
          if (Global.versionCtrl == VersionsControl.Free) {
            openFileDialog.Filter = "AlvaDex math file (*.xrcc)|*.xrcc" + 
                                      "|text file (*.txt, *rtf)|*.txt; *.rtf;" + 
                                      "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;";
          } else {
            openFileDialog.Filter = "AlvaDex math file (*.xrcc)|*.xrcc" + 
                                      "|text file (*.txt, *rtf)|*.txt; *.rtf;" + 
                                      "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;" + 
                                      "|program file (*.xrcm)|*xrcm;";
          }
          break;
        case "TextFile":
          openFileDialog.Filter = "text file (*.txt, *rtf)|*.txt; *.rtf;" +
                                    "|image files (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;" +
                                    "|AlvaDex files (*.xrcc)|*.xrcc";
          break;
        case "ImageFile":
          openFileDialog.Filter = "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;" +
                                    "|text files (*.txt, *rtf)|*.txt; *.rtf;" +
                                    "|AlvaDex files (*.xrcc)|*.xrcc";
          break;
        case "ExcelFile":
          openFileDialog.Filter = "Excel file (*.xlsx)|*.xlsx;" +
                                    "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;" +
                                    "|text files (*.txt, *rtf)|*.txt; *.rtf;" +
                                    "|AlvaDex files (*.xrcc)|*.xrcc";
          break;
      }

      if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        try {
          // The start page is hidden before any load so the loaded content becomes visible.
          if (IsStartPageVisible) {
            HideStartPage();
          }

          // The extension is lowercased, so "Sheet.XRCC" matches the ".xrcc" case.
          var ext = Path.GetExtension(openFileDialog.SafeFileName).ToLowerInvariant();
          switch (ext) {
            case ".xrcc":
              // The panel stays hidden while the page is cleared and rebuilt. The catch block
              // below shows it again if the load throws.
              Global.mainPanel.Hide();
              ExecuteClearAll(true);
              using (var readFile = new FileStream(openFileDialog.FileName, FileMode.Open))
                Store.LoadFile(readFile);
              // Only a page load records fileName. Later plain Save writes back to this path
              // instead of asking for one.
              fileName = openFileDialog.FileName;
              Title = Path.GetFileNameWithoutExtension(openFileDialog.FileName) + " - " + appName;
              // Undo history from the old page is dropped, so undo cannot step back into content
              // that was replaced.
              Undo.Reset();
              Tools.MainPanelResized();
              Global.mainPanel.Show();
              break;
            case ".rtf":
            case ".txt":
              // Text and RTF files go into the text box returned by GetTextBox. If it returns null
              // the file is skipped without an error.
              rtb = GetTextBox();
              if (rtb == null) break;
              rtb.Clear();
              if (ext == ".rtf") {
                rtb.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.RichText);
              } else if (ext == ".txt") {
                rtb.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.PlainText);
              }
              // The path is stored on the edit box itself, not in the window's fileName, so a page
              // Save does not overwrite this text file.
              Global.actualEditBox.fileName = openFileDialog.FileName;
              break;
            case ".xrcm":
              FileStream sr = new FileStream(openFileDialog.FileName, FileMode.Open);
              // A program file always gets a new program box, and its text is loaded as plain
              // text.
              var actProBox = NewProgramBox();
              actProBox.ed.LoadFile(sr, RichTextBoxStreamType.PlainText);
              sr.Close();
              break;
            case ".xlsx":
              Excel.OpenFile(openFileDialog.FileName);
              break;
            case ".png":
            case ".bmp":
            case ".jpg":
            case ".gif":
            case ".tif":
              // Image files are inserted as a new image box, positioned by InsertImage.
              Image im = Image.FromFile(openFileDialog.FileName);
              InsertImage(im);
              break;
            default:
              // Any other extension is read as plain text. The text is loaded into
              // Global.actualTextBox after rtb is cleared.
              rtb = GetTextBox();
              if (rtb == null) break;
              rtb.Clear();
              Global.actualTextBox.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.PlainText);
              Global.actualEditBox.fileName = openFileDialog.FileName;
              break;
          }
        } catch (Exception ex) {
          // Any load failure is reported by message only. The main panel is shown again because
          // the .xrcc branch may have hidden it.
          System.Windows.MessageBox.Show(ex.Message, " Load file error          ");
          Global.mainPanel.Show();
        }
      }
      CanOpenFile = true;
    }

    /// <summary>
    /// Binds the reopen command and its keyboard gesture to the handlers below.
    /// </summary>
    private void InitCommandReopen() {
      CommandReopen.InputGestures.Add(KeyGestureAltControlR);
      bindingReopen = new CommandBinding(CommandReopen);
      bindingReopen.CanExecute += CommandReopen_CanExecute;
      bindingReopen.Executed += CommandReopen_Executed;
      CommandBindings.Add(bindingReopen);
    }

    void CommandReopen_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      // Reopen is available only while the file at reopenFileName exists.
      e.CanExecute = File.Exists(reopenFileName);
    }

    /// <summary>
    /// Reloads the page from reopenFileName. The current page is backed up first so it can be
    /// restored if the load fails. It marks the page as changed afterwards.
    /// </summary>
    public void CommandReopen_Executed(object sender, ExecutedRoutedEventArgs e) {
      try {
        if (IsStartPageVisible) {
          HideStartPage();
        }
        Global.mainPanel.Hide();
        // The backup must be taken before ExecuteClearAll. The catch block rewinds and reloads
        // this backup.
        StoreBackup();
        Global.window.ExecuteClearAll(false);
        // readFile is a field rather than a local so the catch block can close it if
        // Store.LoadFile throws.
        readFile = new FileStream(reopenFileName, FileMode.Open);
        Store.LoadFile(readFile);
        readFile.Close();
        SaveBackup(reopenFileName);
        Undo.Reset();
        Tools.MainPanelResized();
        Global.mainPanel.Show();
        if (Global.mainForm.CanFocus) {
          Global.mainForm.Focus();
        }
        Global.fileChanged = true;
      } catch (Exception ex) {
        // On failure the partly loaded page is cleared and the backup stream is replayed from
        // position 0, which restores the page as it was before reopen.
        readFile?.Close();
        Tools.ShowMessage("Load file error", ex.Message);
        Global.window.ExecuteClearAll(false);
        backup.Position = 0;
        Store.LoadFile(backup);
        Global.mainPanel.Show();
      }
} 
    /// <summary>
    /// Binds the save command and its gesture. Save is always enabled.
    /// </summary>
    private void InitCommandSave() {
      CommandSave.InputGestures.Add(KeyGestureAltControlS);
      bindingSave = new CommandBinding(CommandSave);
      bindingSave.CanExecute += CommandSave_CanExecute;
      bindingSave.Executed += CommandSave_Executed;
      CommandBindings.Add(bindingSave);
    }

    void CommandSave_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = true;
    }

    public void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e) {
      FileSave_Click(null, null);
    }

    /// <summary>
    /// Saves to the current fileName. If there is no path yet, the call falls through to Save As.
    /// FileMode.Create truncates an existing file, so the old content is fully replaced.
    /// </summary>
    private void FileSave_Click(object sender, RoutedEventArgs e) {
      try {
        if (fileName != null && fileName != "") {
          FileStream writeFile = new FileStream(fileName, FileMode.Create);
          Store.SaveFile(writeFile);
          writeFile.Close();
        } else {
          FileSaveAs_Click(null, null);
        }
      } catch (Exception ex) {
        Tools.ShowMessage("AlvaDex - file save error", ex.Message);
      }
    }

    /// <summary>
    /// Asks for a path, makes sure it ends in ".xrcc", writes the page through Store.SaveFile and
    /// puts the file name in the window title. Cancelling the dialog changes nothing.
    /// </summary>
    private void FileSaveAs_Click(object sender, RoutedEventArgs e) {
      var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      try {
        saveFileDialog.Filter = "TextFile (*.xrcc)|*xrcc;";
        if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          fileName = saveFileDialog.FileName;
          // The check is done on a lowercased copy so an existing ".XRCC" suffix is accepted. For
          // example, "notes" (length 5) gives idx -1, which is not 0, so ".xrcc" is appended.
          // "notes.xrcc" (length 10) gives idx 5, which equals 10-5, so the name is kept.
          var tFileName = fileName.ToLower();
          var idx = tFileName.IndexOf(".xrcc");
          if (idx != (tFileName.Length - ".xrcc".Length)) fileName += ".xrcc";
          FileStream writeFile = new FileStream(fileName, FileMode.Create);
          Store.SaveFile(writeFile);
          writeFile.Close();
          Title = Path.GetFileNameWithoutExtension(fileName) + " - " + appName;
        }
      } catch (Exception ex) {
        Tools.ShowMessage("AlvaDex - file save error", ex.Message);
      }
    }

    /// <summary>
    /// Runs Save As with Store.SaveAsDemo set, then clears the flag. FileSaveAs_Click catches its
    /// own exceptions, so the reset line is reached after a failed write too.
    /// </summary>
    private void FileSaveAsDemo_Click(object sender, RoutedEventArgs e) {
      Store.SaveAsDemo = true;
      FileSaveAs_Click(sender, e);
      Store.SaveAsDemo = false;
    }

    private void MenuItemExit_Click(object sender, RoutedEventArgs e) {
      Close();
    }

    private void InitSendToBack() {
      bindingSendToBack = new CommandBinding(CommandSendToBack);
      bindingSendToBack.CanExecute += CommandSendToBack_CanExecute;
      bindingSendToBack.Executed += CommandSendToBack_Execute;
      CommandBindings.Add(bindingSendToBack);
    }

    /// <summary>
    /// Send-to-back is enabled only while some box is selected. The executed handler also checks
    /// actualBox for null.
    /// </summary>
    void CommandSendToBack_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = Global.IsBoxSelected;
    }

    void CommandSendToBack_Execute(object sender, ExecutedRoutedEventArgs e) {
      if (Global.actualBox != null) Global.actualBox.SendToBack();
    }

    /// <summary>
    /// Undo and redo use one priority order: selected program box editor, then selected text box,
    /// then the page-level Undo history. The CanExecute and Executed handlers must keep the same
    /// order so the enabled state matches the action taken.
    /// </summary>
    void InitCommandUndo() {
      CommandUndo.InputGestures.Add(KeyGestureAltCtrlZ);
      bindingUndo = new CommandBinding(CommandUndo);
      bindingUndo.Executed += CommandUndo_Executed;
      bindingUndo.CanExecute += CommandUndo_CanExecute;
      CommandBindings.Add(bindingUndo);
    }

    void CommandUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      if (Global.IsProgramBoxSelected) {
        e.CanExecute = Global.actualProgramBox.ed.CanUndo;
      } else if (Global.IsTextBoxSelected) {
        e.CanExecute = Global.actualTextBox.CanUndo;
      } else {
        e.CanExecute = Undo.CanUndo;
      }
    }

    public void CommandUndo_Executed(object sender, ExecutedRoutedEventArgs e) {
      if (Global.IsProgramBoxSelected) {
        Global.actualProgramBox.ed.Undo();
      } else if (Global.IsTextBoxSelected) {
        Global.actualTextBox.Undo();
      } else {
        Undo.ReadUndo();
      }
    }

    void InitCommandRedo() {
      CommandRedo.InputGestures.Add(KeyGestureAltCtrlY);
      bindingRedo = new CommandBinding(CommandRedo);
      bindingRedo.Executed += CommandRedo_Executed;
      bindingRedo.CanExecute += CommandRedo_CanExecute;
      CommandBindings.Add(bindingRedo);
    }

    void CommandRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      if (Global.IsProgramBoxSelected) {
        e.CanExecute = Global.actualProgramBox.ed.CanRedo;
      } else if (Global.IsTextBoxSelected) {
        e.CanExecute = Global.actualTextBox.CanRedo;
      } else {
        e.CanExecute = Undo.CanRedo;
      }
    }

    public void CommandRedo_Executed(object sender, ExecutedRoutedEventArgs e) {
      if (Global.IsProgramBoxSelected) {
        Global.actualProgramBox.ed.Redo();
      } else if (Global.IsTextBoxSelected) {
        Global.actualTextBox.Redo();
      } else {
        Undo.ReadRedo();
      }
    }

    private void InitCommandCut() {
      bindingCut = new CommandBinding(CommandCut);
      bindingCut.CanExecute += CommandCutAndCopy_CanExecute;
      bindingCut.Executed += CommandCut_Execute;
      CommandBindings.Add(bindingCut);
    }

    /// <summary>
    /// Shared by cut and copy. Text and program boxes need a non-empty text selection, and a math
    /// box needs its grid's selected flag. With nothing selected the commands are disabled.
    /// </summary>
    public void CommandCutAndCopy_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      if (Global.IsTextBoxSelected) {
        e.CanExecute = (Global.actualTextBox.SelectionLength > 0);
      } else if (Global.IsMathBoxSelected) {
        e.CanExecute = Global.actualMathBox.textGrid.selected;
      } else if (Global.IsProgramBoxSelected) {
        e.CanExecute = (Global.actualProgramBox.ed.SelectionLength > 0);
      } else e.CanExecute = false;
    }

    public void CommandCut_Execute(object sender, ExecutedRoutedEventArgs e) {
      if (Global.IsTextBoxSelected) {
        Global.actualTextBox.Cut();
      } else if (Global.IsProgramBoxSelected) {
        Global.actualProgramBox.ed.Cut();
      } else if (Global.IsMathBoxSelected) {
        // Math boxes use CrabClipboard with the grid's selection rectangle. The selection is then
        // reset so the highlight does not stay on a changed grid.
        CrabClipboard.MathCut(Global.actualMathBox.textGrid, Global.actualMathBox.textGrid.selectRect);
        Global.actualMathBox.textGrid.ResetSelection();
      }
    }

    private void InitCommandCopy() {
      bindingCopy = new CommandBinding(CommandCopy);
      bindingCopy.CanExecute += CommandCutAndCopy_CanExecute;
      bindingCopy.Executed += CommandCopy_Execute;
      CommandBindings.Add(bindingCopy);
    }

    public void CommandCopy_Execute(object sender, ExecutedRoutedEventArgs e) {
      if (Global.IsTextBoxSelected) {
        Global.actualTextBox.Copy();
      } else if (Global.IsProgramBoxSelected) {
        Global.actualProgramBox.ed.Copy();
      } else if (Global.IsMathBoxSelected) {
        // Copy resets the math selection as well, matching cut.
        CrabClipboard.MathCopy(Global.actualMathBox.textGrid, Global.actualMathBox.textGrid.selectRect);
        Global.actualMathBox.textGrid.ResetSelection();
      }
    }

    private void InitCommandPaste() {
      bindingPaste = new CommandBinding(CommandPaste);
      bindingPaste.CanExecute += CommandPaste_CanExecute;
      bindingPaste.Executed += CommandPaste_Execute;
      CommandBindings.Add(bindingPaste);
    }

    /// <summary>
    /// For a text box, paste is enabled when any clipboard format other than "FileName" is one the
    /// box accepts through CanPaste. If none qualifies, CanExecute keeps its default value. Math
    /// and program boxes only need text on the clipboard. This branch tests actualTextBox for null
    /// rather than the IsTextBoxSelected flag used elsewhere.
    /// </summary>
    public void CommandPaste_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      if (Global.actualTextBox != null) {
        var iData = System.Windows.Clipboard.GetDataObject();
        var formats = iData.GetFormats(false);
        for (var i = 0; i < formats.Length; i++) {
          var f = WForms.DataFormats.GetFormat(formats[i]);
          if (f.Name != "FileName") {
            if (Global.actualTextBox.CanPaste(f)) {
              e.CanExecute = true;
              return;
            }
          }
        }
      } else if (Global.IsMathBoxSelected) {
        e.CanExecute = System.Windows.Clipboard.ContainsText();
      } else if (Global.IsProgramBoxSelected) {
        e.CanExecute = System.Windows.Clipboard.ContainsText();
      } else {
        e.CanExecute = false;
      }
    }

    public void CommandPaste_Execute(object sender, ExecutedRoutedEventArgs e) {
      if (Global.actualTextBox != null) {
        Global.actualTextBox.Paste();
      } else if (Global.IsMathBoxSelected) {
        // Math paste inserts at the grid's current column and row.
        CrabClipboard.MathPaste(Global.actualMathBox.textGrid, Global.actualMathBox.textGrid.actCol, Global.actualMathBox.textGrid.actRow);
      } else if (Global.actualProgramBox != null) {
        Global.actualProgramBox.ed.Paste();
      }
    }
    private void InitCommandDeleteSelection() {
      bindingDeleteSelection = new CommandBinding(CommandDeleteSelection);
      bindingDeleteSelection.CanExecute += CommandDeleteSelection_CanExecute;
      bindingDeleteSelection.Executed += CommandDeleteSelection_Execute;
      CommandBindings.Add(bindingDeleteSelection);
    }

    /// <summary>
    /// Deleting a selection needs a selected math, program or text box. Chart, image and other
    /// boxes are excluded.
    /// </summary>
    private void CommandDeleteSelection_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = Global.IsMathBoxSelected || Global.IsProgramBoxSelected || Global.IsTextBoxSelected;
    }

    private void CommandDeleteSelection_Execute(object sender, ExecutedRoutedEventArgs e) {
      if (Global.IsMathBoxSelected) {
        CrabClipboard.MathDeleteSelection(Global.actualMathBox.textGrid);
        Global.actualMathBox.textGrid.ResetSelection();
      } else if (Global.IsTextBoxSelected) {
        // Assigning an empty string replaces the selected text, which removes it.
        Global.actualTextBox.SelectedText = "";
      } else if (Global.IsProgramBoxSelected) {
        Global.actualProgramTextBox.SelectedText = "";
      }
    }

    /// <summary>
    /// Stores the grid flag globally, then walks the box linked list through next and refreshes
    /// only math boxes so they redraw with or without the grid.
    /// </summary>
    private void ShowMathGrid(bool show) {
      Global.showGrid = show;
      Box bp = Global.boxList;
      while (bp != null) {
        if (bp.boxType == BoxType.Math) {
          bp.Refresh();
        }
        bp = bp.next;
      }
    }

    /// <summary>
    /// Creates the virtual keyboard once and reuses it while the field is not null. With this
    /// window as owner it stays above the main window. Focusable false keeps it from taking
    /// keyboard focus. The mainWindow back-reference is set after Show.
    /// </summary>
    void OpenVirtualKeyboard() {
      if (virtualKeyboard == null) {
        virtualKeyboard = new VKeyboard.VirtualKeyboard();
        virtualKeyboard.Owner = this;
        virtualKeyboard.Focusable = false;
        virtualKeyboard.SetLocation(0, 0);
        virtualKeyboard.Show();
        virtualKeyboard.mainWindow = this;
      }
    }

    /// <summary>
    /// Same create-once pattern as the virtual keyboard, for the quantities table.
    /// </summary>
    void OpenQuantitiesTable() {
      if (quantitiesTable == null) {
        quantitiesTable = new QuantitiesTable();
        quantitiesTable.Owner = this;
        quantitiesTable.Focusable = false;
        quantitiesTable.SetLocation(0, 0);
        quantitiesTable.Show();
        quantitiesTable.mainWindow = this;
      }
    }

    /// <summary>
    /// The function, symbol and number pad windows get the main window through their constructors
    /// and are created only when their field is null.
    /// </summary>
    void OpenFunctionWindow() {
      if (functionWindow == null) {
        functionWindow = new WindowFunctions(this);
        functionWindow.Owner = this;
        functionWindow.SetPosition(0.0, 0.0);
        functionWindow.Show();
      }
    }

    void OpenSymbolPad() {
      if (symbolWindow == null) {
        symbolWindow = new WindowSymbols(this);
        symbolWindow.Owner = this;
        symbolWindow.SetPosition(0.0, 0.0);
        symbolWindow.Show();
      }
    }

    void OpenNumberPad() {
      if (numberKeypad == null) {
        numberKeypad = new WindowNumberKeys(this);
        numberKeypad.Owner = this;
        numberKeypad.SetPosition(0.0, 0.0);
        numberKeypad.Show();
      }
    }
    /// <summary>
    /// Redraws every box in the global linked list, whatever its type.
    /// </summary>
    private void RefreshBoxList() {
      var bp = Global.boxList;
      while (bp != null) {
        bp.Refresh();
        bp = bp.next;
      }
    }

    private void InitCommandPasteImage() {
      bindingPasteImage = new CommandBinding(CommandPasteImage);
      bindingPasteImage.CanExecute += CommandPasteImage_CanExecute;
      bindingPasteImage.Executed += CommandPasteImage_Execute;
      CommandBindings.Add(bindingPasteImage);
    }

    /// <summary>
    /// Pasting an image needs a clipboard image and an unlocked page.
    /// </summary>
    public void CommandPasteImage_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = System.Windows.Clipboard.ContainsImage() && !Global.IsPageLocked;
    }

    public void CommandPasteImage_Execute(object sender, ExecutedRoutedEventArgs e) {
      InsertImage(System.Windows.Forms.Clipboard.GetImage());
    }

    /// <summary>
    /// Adds an image as a new box. With a selection rectangle, the image is placed at it and, if
    /// the version has the ImageResize bit, stretched to its size without keeping the ratio.
    /// Otherwise it is placed at (40, 40) at original size with ratio kept. A locked report page
    /// only beeps.
    /// </summary>
    void InsertImage(Image image) {
      if (Global.ReportPageLock) {
        Console.Beep();
      } else {
        bool isBoxSelected = true;
        // The global original-size toggle is reset so the command state starts from "not original
        // size" for the new image.
        Global.imageOriginalSize = false;
        Rectangle r;
        Panel parent;
        // When GetSelection fails, r becomes an empty rectangle at (40, 40). Its zero width and
        // height are not used, because isBoxSelected is then false.
        if (!WindowTools.GetSelection(out r, out parent)) {
          isBoxSelected = false;
          r = new Rectangle();
          r.X = 40;
          r.Y = 40;
        }
        var imageBox = new ImageBox(image, parent);
        imageBox.AddBox();
        imageBox.left = r.Left;
        imageBox.top = r.Top;
        if (isBoxSelected && (Global.versionCtrl & VersionsControl.ImageResize) != 0) {
          imageBox.width = r.Width;
          imageBox.height = r.Height;
          imageBox.IsOriginalSize = false;
          imageBox.IsMaintainRatio = false;
          imageBox.SetNewSize();
        } else {
          imageBox.IsMaintainRatio = true;
          imageBox.IsOriginalSize = true;
        }
        // The new image is brought to the front so it is not hidden under existing boxes at the
        // same spot.
        imageBox.BringToFront();
        Global.mainPanel.Refresh();
      }
    }

    private void InitCommandNewChartBox() {
      bindingChartsNewChart = new CommandBinding(CommandNewChartBox);
      bindingChartsNewChart.CanExecute += CommandChartsNewChart_CanExecute;
      bindingChartsNewChart.Executed += CommandChartsNewChart_Execute;
      CommandBindings.Add(bindingChartsNewChart);
    }


    void CommandChartsNewChart_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !Global.IsPageLocked;
    }

    /// <summary>
    /// Creates a chart box at the selection rectangle, or at (40, 40) with size 280 by 180 when
    /// nothing is selected. The maximum page position is then recomputed to take in the new box.
    /// </summary>
    public void CommandChartsNewChart_Execute(object sender, ExecutedRoutedEventArgs e) {
      ChartBox chart = null;
      Rectangle r;
      Panel parent;
      if (!WindowTools.GetSelection(out r, out parent)) {
        r = new Rectangle();
        r.X = 40;
        r.Y = 40;
        r.Width = 280;
        r.Height = 180;
      }
      chart = new ChartBox(new System.Drawing.Point(r.X, r.Y), parent);

      chart.width = r.Width;
      chart.height = r.Height;
      chart.AddBox();
      chart.Show();
      Tools.RefreshMaxPosition();

    }
    public void NewTextbox_Click(object sender, RoutedEventArgs e) {
      NewTextbox();
    }

    /// <summary>
    /// Creates a text box in the selection rectangle, or at (40, 40) with size 220 by 180. It
    /// returns the box so the open-file path can load into it, and returns null on a locked report
    /// page.
    /// </summary>
    public EditBox NewTextbox() {
      if (Global.ReportPageLock) {
        Console.Beep();
        return null;
      } else {
        Rectangle r;
        Panel parent;
        EditBox actBox = null;
        if (!WindowTools.GetSelection(out r, out parent)) {
          r = new Rectangle();
          r.X = 40;
          r.Y = 40;
          r.Width = 220;
          r.Height = 180;
        }
        actBox = new EditBox(r.X, r.Y, parent);

        actBox.width = r.Width;
        actBox.height = r.Height;
        actBox.AddBox();
        actBox.Show();
        Global.mainPanel.Refresh();
        return actBox;
      }
    }

    public void NewProEditbox_Click(object sender, RoutedEventArgs e) {
      NewProgramBox();
    }

    /// <summary>
    /// Creates a program box the same way as a text box and fills it with a module header from
    /// modulCnt. For example, with modulCnt at 3 the text is "program m3" and the next box gets
    /// "program m4". Returns null on a locked report page, so the .xrcm open path depends on the
    /// page being unlocked.
    /// </summary>
    public ProgramBox NewProgramBox() {
      if (Global.ReportPageLock) {
        Console.Beep();
        return null;
      } else {
        Rectangle r;
        Panel parent;
        ProgramBox actBox = null;
        if (!WindowTools.GetSelection(out r, out parent)) {
          r = new Rectangle();
          r.X = 40;
          r.Y = 40;
          r.Width = 220;
          r.Height = 180;
        }
        actBox = new ProgramBox(r.X, r.Y, parent);

        actBox.width = r.Width;
        actBox.height = r.Height;
        actBox.AddBox();
        actBox.ed.Text = "program m" + modulCnt.ToString();
        modulCnt++;
        actBox.Show();
        // Focus is given only if the editor can take it, so typing goes straight into the new
        // program.
        if (actBox.ed.CanFocus) {
          actBox.ed.Focus();
        }
        Global.mainPanel.Refresh();
        return actBox;
      }
    }

    private void InitCommandNewSlider() {
      bindingNewSlider = new CommandBinding(CommandNewSlider);
      bindingNewSlider.CanExecute += NewSlider_CanExecute;
      bindingNewSlider.Executed += NewSlider_Execute;
      CommandBindings.Add(bindingNewSlider);
    }

    private void NewSlider_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !Global.IsPageLocked;
    }

    /// <summary>
    /// Creates a slider at the selection or at (40, 40). Only the height is taken from the
    /// rectangle (220 by default); the 36 default width is not applied to the box. The panel is
    /// refreshed before AddBox.
    /// </summary>
    public void NewSlider_Execute(object sender, ExecutedRoutedEventArgs e) {
      SliderBox sliderBox = null;
      Rectangle r;
      Panel parent;
      if (!WindowTools.GetSelection(out r, out parent)) {
        r = new Rectangle();
        r.X = 40;
        r.Y = 40;
        r.Width = 36;
        r.Height = 220;
      }
      sliderBox = new SliderBox(new System.Drawing.Point(r.X, r.Y), parent);
      sliderBox.height = r.Height;
      Global.mainPanel.Refresh();
      sliderBox.AddBox();
    }

    void InitCommandDeleteBox() {
      bindingDeleteBox = new CommandBinding(CommandDeleteBox);
      bindingDeleteBox.CanExecute += CommandDeleteBox_CanExecute;
      bindingDeleteBox.Executed += CommandDeleteBox_Execute;
      CommandBindings.Add(bindingDeleteBox);
    }

    /// <summary>
    /// Deleting a box needs an unlocked page and a selected box of one of the seven listed kinds.
    /// </summary>
    private void CommandDeleteBox_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !Global.IsPageLocked && (Global.IsMathBoxSelected ||
                                              Global.IsChartBoxSelected ||
                                              Global.IsTextBoxSelected ||
                                              Global.IsProgramBoxSelected ||
                                              Global.IsImageBoxSelected ||
                                              Global.IsSliderBoxSelected ||
                                              Global.IsDbBoxSelected);
    }

    private void CommandDeleteBox_Execute(object sender, ExecutedRoutedEventArgs e) {
      // Each branch frees the selected box and clears its Global reference, so later selection
      // tests no longer point at the freed box. A math box is kept when the IsCalculator setting
      // is on.
      if (Global.IsMathBoxSelected) {
        if (!Properties.Settings.Default.IsCalculator) {
          Global.actualMathBox.FreeBox();
          Global.actualMathBox = null;
        }

      } else if (Global.IsTextBoxSelected) {
        Global.actualEditBox.FreeBox();
        Global.actualEditBox = null;
      } else if (Global.IsProgramBoxSelected) {
        Global.actualProgramBox.FreeBox();
        Global.actualProgramBox = null;
      } else if (Global.IsChartBoxSelected) {
        Global.actualChartBox.FreeBox();
        Global.actualChartBox = null;
      } else if (Global.IsImageBoxSelected) {
        Global.actualImageBox.FreeBox();
        Global.actualImageBox = null;
      } else if (Global.IsSliderBoxSelected) {
        Global.actualSliderBox.FreeBox();
        Global.actualSliderBox = null;
      } else if (Global.IsDbBoxSelected) {
        Global.actualDbBox.FreeBox();
        Global.actualDbBox = null;
      }
    }

    /// <summary>
    /// With close animation on, shrinks the box step by step before freeing it. Each pass divides
    /// width and height by r and moves left and top by the lost size divided by 2r. It stops after
    /// 99 passes or once width reaches minWidth. For example, with r = 2 a width of 100 becomes 50
    /// and left moves by 50 / 4 = 12. The parent is refreshed each pass so every step is drawn.
    /// </summary>
    public void SoftFreeBox(Box box, double r) {
      if (Global.CloseBoxAnimation) {
        for (int i = 1; i < 100; i++) {
          int w = box.width;
          box.width = (int)(box.width / r);
          box.left = box.left + (int)((w - box.width) / (2.0 * r));
          int h = box.height;
          box.height = (int)(box.height / r);
          box.top = box.top + (int)((h - box.height) / (2.0 * r));
          box.Parent.Refresh();
          if (box.width <= box.minWidth) {
            break;
          }
        }
      }
      box.FreeBox();
    }

    private void InitCommandImageOriginalSize() {
      bindingImageOriginalSize = new CommandBinding(CommandImageOriginalSize);
      bindingImageOriginalSize.CanExecute += CommandImageOriginalSize_CanExecute;
      bindingImageOriginalSize.Executed += CommandImageOriginalSize_Execute;
      CommandBindings.Add(bindingImageOriginalSize);
    }

    public void CommandImageOriginalSize_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = Global.IsImageBoxSelected;
    }

    /// <summary>
    /// Toggles the global original-size flag and applies it to the selected image box. The global
    /// value carries over as the starting state for the next toggle, on any image.
    /// </summary>
    public void CommandImageOriginalSize_Execute(object sender, ExecutedRoutedEventArgs e) {
      Global.imageOriginalSize = !Global.imageOriginalSize;
      if (Global.IsImageBoxSelected) {
        Global.actualImageBox.IsOriginalSize = Global.imageOriginalSize;
      }
    }

    private void InitCommandImageMaintainRatio() {
      bindingImageMaintainRatio = new CommandBinding(CommandImageMaintainRatio);
      bindingImageMaintainRatio.CanExecute += CommandImageMaintainRatio_CanExecute;
      bindingImageMaintainRatio.Executed += CommandImageMaintainRatio_Execute;
      CommandBindings.Add(bindingImageMaintainRatio);
    }

    public void CommandImageMaintainRatio_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = Global.IsImageBoxSelected;
    }

    /// <summary>
    /// Works like the original-size toggle but for keeping the aspect ratio.
    /// </summary>
    public void CommandImageMaintainRatio_Execute(object sender, ExecutedRoutedEventArgs e) {
      Global.imageMaintainRatio = !Global.imageMaintainRatio;
      if (Global.IsImageBoxSelected) {
        Global.actualImageBox.IsMaintainRatio = Global.imageMaintainRatio;
      }
    }
    /// <summary>
    /// Two gestures, KeyGestureF8 and KeyGestureControlEnter, are both added to the calculate
    /// command before binding, so either one runs CommandCalculator_Execute.
    /// </summary>
    private void InitCommandCalculate() {
      CommandCalculate.InputGestures.Add(KeyGestureF8);
      CommandCalculate.InputGestures.Add(KeyGestureControlEnter);
      bindingCalculate = new CommandBinding(CommandCalculate);
      bindingCalculate.CanExecute += CommandCalculator_CanExecute;
      bindingCalculate.Executed += CommandCalculator_Execute;
      CommandBindings.Add(bindingCalculate);
    }

  }
}
