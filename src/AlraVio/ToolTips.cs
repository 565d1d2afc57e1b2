/*
 * Holds the interface texts of the commands, box toolbars and function help in static string
 * fields. InitToolTipsEng or InitToolTipsGer fills those fields for one language, and
 * InitBoxToolTips then carries the change to the toolbars of boxes already on the worksheet.
 * InitBoxToolTips works by text rather than by control: it maps the text each field ending in
 * "ToolTip" held at its previous call to the field's new text, then swaps every matching string
 * tooltip in the WPF trees the boxes host. GetTips answers a function-name lookup with the name
 * and one of three tip texts, and SetBorder gives a ribbon tooltip a grey frame of one unit.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace AlraVio
{
    public static class ToolTips
    {
        /// <summary>
        /// Fields ending in Title, Description or FooterTitle are filled by the two Init methods
        /// and stay null until one of them runs. InitBoxToolTips never reads them, because it picks
        /// only fields whose names end in "ToolTip", so a language change reaches them only through
        /// whatever reads them again. FooterTitle values such as "Ctrl+Alt+R" hold the key
        /// combination of the command.
        /// </summary>
        public static string ReloadTitle;
        public static string ReloadDescription;
        public static string ReloadFooterTitle;
        /// <summary>
        /// The Open and Save sets follow the Reload pattern: title, description and a footer with a
        /// Ctrl+Alt key in English and a Strg+Alt key in German.
        /// </summary>
        public static string OpenTitle;
        public static string OpenDescription;
        public static string OpenFooterTitle;
        public static string SaveTitle;
        public static string SaveDescription;
        public static string SaveFooterTitle;
        /// <summary>
        /// PrintWorksheetFooterTitle holds a pointer to the page setup command rather than a key
        /// combination.
        /// </summary>
        public static string PrintWorksheetTitle;
        public static string PrintWorksheetDescription;
        public static string PrintWorksheetFooterTitle;
        /// <summary>
        /// Print preview and page setup have a title and a description but no footer field.
        /// </summary>
        public static string PreviewWorksheetTitle;
        public static string PreviewWorksheetDescription;
        public static string PageSetupTitle;
        public static string PageSetupDescription;
        /// <summary>
        /// Undo and Redo each carry a Ctrl+Alt key in their footer, like the file commands above.
        /// </summary>
        public static string UndoTitle;
        public static string UndoDescription;
        public static string UndoFooterTitle;
        public static string RedoTitle;
        public static string RedoDescription;
        public static string RedoFooterTitle;
        /// <summary>
        /// Cut, Copy and Paste carry plain Ctrl keys in their footers, without Alt.
        /// </summary>
        public static string CutTitle;
        public static string CutDescription;
        public static string CutFooterTitle;
        public static string CopyTitle;
        public static string CopyDescription;
        public static string CopyFooterTitle;
        public static string PasteTitle;
        public static string PasteDescription;
        public static string PasteFooterTitle;
        /// <summary>
        /// Delete has a title and a description only, with no key in a footer.
        /// </summary>
        public static string DeleteSelectionTitle;
        public static string DeleteSelectionDescription;
        /// <summary>
        /// The three view texts each describe a single command that both shows and hides, so one
        /// title covers both states.
        /// </summary>
        public static string ShowMathGridTitle;
        public static string ShowMathGridDescription;
        public static string ShowBordersTitle;
        public static string ShowBordersDescription;
        public static string ShowBoxToolbarTitle;
        public static string ShowBoxToolbarDescription;
        /// <summary>
        /// The pad and table texts each name a window that the command opens.
        /// </summary>
        public static string FunctionWindowTitle;
        public static string FunctionWindowDescription;
        public static string SymbolWindowTitle;
        public static string SymbolWindowDescription;
        public static string NumberKeypadTitle;
        public static string NumberKeypadDescription;
        public static string VirtualKeyboardTitle;
        public static string VirtualKeyboardDescription;
        public static string QuantityTableTitle;
        public static string QuantityTableDescription;
        /// <summary>
        /// One title and description pair for each kind of box the worksheet can insert, including
        /// the two that insert from a file and the one that inserts from the clipboard.
        /// </summary>
        public static string NewTextFileTitle;
        public static string NewTextFileDescription;
        public static string NewImageFileTitle;
        public static string NewImageFileDescription;
        public static string NewTextBoxTitle;
        public static string NewTextBoxDescription;
        public static string NewChartBoxTitle;
        public static string NewChartBoxDescription;
        public static string NewSliderTitle;
        public static string NewSliderDescription;
        public static string NewProgramBoxTitle;
        public static string NewProgramBoxDescription;
        public static string PasteImageTitle;
        public static string PasteImageDescription;
        public static string NewLabelTitle;
        public static string NewLabelDescription;
        /// <summary>
        /// UnlockCells and ResetUnlockCells describe opposite actions on the same selection: one
        /// keeps cells editable on a locked worksheet, the other locks them again.
        /// </summary>
        public static string LockWorkSpaceTitle;
        public static string LockWorkSpaceDescription;
        public static string UnlockCellsTitle;
        public static string UnlockCellsDescription;
        public static string ResetUnlockCellsTitle;
        public static string ResetUnlockCellsDescription;
        /// <summary>
        /// SetRemark and ClearRemark describe opposite actions on a selection.
        /// </summary>
        public static string SetRemarkTitle;
        public static string SetRemarkDescription;
        public static string ClearRemarkTitle;
        public static string ClearRemarkDescription;
        public static string AutocalcTitle;
        public static string AutocalcDescription;
        /// <summary>
        /// ClearAll and the delete-results set both carry a function key in their footer, F6 and
        /// F7.
        /// </summary>
        public static string ClearAllTitle;
        public static string ClearAllDescription;
        public static string ClearAllFooterTitle;
        /// <summary>
        /// The delete-results set is named ResetTitle, DeleteResultsDescription and
        /// DeleteResultsFooterTitle, so searching for one of these names misses the others.
        /// </summary>
        public static string ResetTitle;
        public static string DeleteResultsDescription;
        public static string DeleteResultsFooterTitle;
        /// <summary>
        /// Stop has no footer; the calculate set is named EnterTitle, ReturnDescription and
        /// ReturnFooterTitle.
        /// </summary>
        public static string StopCalculationTitle;
        public static string StopCalculationDescription;
        public static string EnterTitle;
        public static string ReturnDescription;
        public static string ReturnFooterTitle;
        /// <summary>
        /// The prefix texts start in lower case, and their footer field ends in FooterDescription
        /// rather than FooterTitle.
        /// </summary>
        public static string mathPrefixButtonTitle;
        public static string mathPrefixButtonDescription;
        public static string mathPrefixButtonFooterDescription;
        public static string mathPrefixMenuItemAutoTitle;
        public static string mathPrefixMenuItemAutoDescription;
        /// <summary>
        /// The description lists the result formats that the menu offers.
        /// </summary>
        public static string MenuDisplayModeTitle;
        public static string MenuDisplayModeDescription;
        /// <summary>
        /// Each angle-unit description states the size of a full circle in that unit: 360°, 2π or
        /// 400 gon.
        /// </summary>
        public static string mathDegreesTitle;
        public static string mathDegreesDescription;
        public static string mathRadiansTitle;
        public static string mathRadiansDescription;
        public static string mathGradiansTitle;
        public static string mathGradiansDescription;
        /// <summary>
        /// Font and size texts for the math boxes; the label has separate font texts further down.
        /// </summary>
        public static string mathFontFamilyTitle;
        public static string mathFontFamilyDescription;
        public static string mathFontSizeTitle;
        public static string mathFontSizeDescription;
        /// <summary>
        /// Super- and subscript texts, with the use of each given in the description.
        /// </summary>
        public static string mathSuperscriptTitle;
        public static string mathSuperscriptDescription;
        public static string mathSubscriptTitle;
        public static string mathSubscriptDescription;
        /// <summary>
        /// The description covers two meanings of the same setting, decimal places in fixed point
        /// and significant digits in floating point.
        /// </summary>
        public static string mathDecimalPlacesTitle;
        public static string mathDecimalPlacesDescription;
        /// <summary>
        /// LabelTransparentTitle pairs with TransparentDescription, which has no Label prefix.
        /// </summary>
        public static string LabelTransparentTitle;
        public static string TransparentDescription;
        /// <summary>
        /// Label font and colour texts; LabelFrontColorTitle holds the same English text as
        /// TextForeColorToolTip, but only the latter takes part in the box swap.
        /// </summary>
        public static string LabelFrontSettingsTitle;
        public static string LabelFrontSettingsDescription;
        public static string LabelBackColorTitle;
        public static string LabelBackColorDescription;
        public static string LabelFrontColorTitle;
        public static string LabelFrontColorDescription;
        public static string LabelTextTitle;
        public static string LabelTextDescription;
        /// <summary>
        /// Rotation and reference texts for the label; the rotation is given in degrees.
        /// </summary>
        public static string RotationAngleTitle;
        public static string RotationAngleDescription;
        public static string LabelReferenceTitle;
        public static string LabelReferenceDescription;
        /// <summary>
        /// From here, names end in "ToolTip", and these are the fields InitBoxToolTips reads by
        /// reflection. A new box toolbar text must keep this suffix to follow a language change.
        /// Renaming a field away from the suffix drops it from the swap, and a non-public field is
        /// not seen at all.
        /// </summary>
        public static string BoxCloseToolTip;
        public static string BoxHideToolbarToolTip;
        public static string BoxSendToBackToolTip;
        /// <summary>
        /// Chart toolbar texts; the two reference tips name the Y and the X axis separately.
        /// </summary>
        public static string ChartPrintToolTip;
        public static string ChartCopyToolTip;
        public static string ChartUndockedToolTip;
        public static string ChartReferenceToolTip;
        public static string ChartReferenceXAxisToolTip;
        public static string ChartTypeToolTip;
        public static string ChartLegendSettingsToolTip;
        public static string ChartAxesSettingsToolTip;
        public static string ChartBackgroundToolTip;
        public static string ChartShowLegendToolTip;
        public static string ChartShowAxisToolTip;
        public static string ChartShowLabelToolTip;
        public static string ChartShow3DToolTip;
        /// <summary>
        /// Image, program and slider toolbar texts, swapped like the others by their old text.
        /// </summary>
        public static string ImageCopyToolTip;
        public static string ImageOriginalSizeToolTip;
        public static string ImageMaintainRatioToolTip;
        public static string ProgramSaveToolTip;
        public static string ProgramSaveAsToolTip;
        public static string ProgramPrintToolTip;
        public static string SliderReferenceToolTip;
        public static string SliderSelectionToolTip;
        public static string SliderAutocalcToolTip;
        /// <summary>
        /// Text box toolbar texts for formatting, alignment and selection.
        /// </summary>
        public static string TextWordWrapToolTip;
        public static string TextFontDialogToolTip;
        public static string TextFontSizeIncToolTip;
        public static string TextFontSizeDecToolTip;
        public static string TextBoldToolTip;
        public static string TextItalicToolTip;
        public static string TextUnderlineToolTip;
        public static string TextStrikeThroughToolTip;
        public static string TextForeColorToolTip;
        public static string TextBackColorToolTip;
        public static string TextSuperScriptToolTip;
        public static string TextSubScriptToolTip;
        public static string TextAlignLeftToolTip;
        public static string TextAlignCenterToolTip;
        public static string TextAlignRightToolTip;
        public static string TextSelectAllToolTip;
        /// <summary>
        /// The three tips GetTips chooses from: operator, function of several arguments, or any
        /// other function.
        /// </summary>
        public static string FunctionTip;
        public static string MultiArgFunctionTip;
        public static string OperatorTip;

        // texts last given to the box toolbars, by field name
        private static Dictionary<string, string> boxTips = new Dictionary<string, string>();

        /// <summary>
        /// Sets the English text of each field it names. A field it left out would keep the text of
        /// the language loaded before it, or null if none was loaded. After a switch,
        /// InitBoxToolTips must run so that the boxes already on the worksheet follow.
        /// </summary>
        public static void InitToolTipsEng()
        {
            // Footers of the file and undo commands use Ctrl+Alt keys, while the clipboard footers
            // use plain Ctrl.
            ReloadTitle = "Reload";
            ReloadDescription = "Loads the saved worksheet again.";
            ReloadFooterTitle = "Ctrl+Alt+R";
            OpenTitle = "Open";
            OpenDescription = "Opens a worksheet or a file.";
            OpenFooterTitle = "Ctrl+Alt+O";
            SaveTitle = "Save";
            SaveDescription = "Saves the worksheet.";
            SaveFooterTitle = "Ctrl+Alt+S";
            PrintWorksheetTitle = "Print";
            PrintWorksheetDescription = "Prints the worksheet.";
            PrintWorksheetFooterTitle = "See also: Page setup";
            PreviewWorksheetTitle = "Print preview";
            PreviewWorksheetDescription = "Shows the worksheet as it will be printed.";
            PageSetupTitle = "Page setup";
            PageSetupDescription = "Sets printer, paper and margins.";
            UndoTitle = "Undo";
            UndoDescription = "Undoes the last change.";
            UndoFooterTitle = "Ctrl+Alt+Z";
            RedoTitle = "Redo";
            RedoDescription = "Redoes the last undone change.";
            RedoFooterTitle = "Ctrl+Alt+Y";
            CutTitle = "Cut";
            CutDescription = "Moves the selection to the clipboard.";
            CutFooterTitle = "Ctrl+X";
            CopyTitle = "Copy";
            CopyDescription = "Copies the selection to the clipboard.";
            CopyFooterTitle = "Ctrl+C";
            PasteTitle = "Paste";
            PasteDescription = "Inserts the content of the clipboard.";
            PasteFooterTitle = "Ctrl+V";
            DeleteSelectionTitle = "Delete";
            DeleteSelectionDescription = "Deletes the selection.";
            ShowMathGridTitle = "Grid";
            ShowMathGridDescription = "Shows or hides the grid of the math boxes.";
            ShowBordersTitle = "Frames";
            ShowBordersDescription = "Shows or hides the frames of the boxes.";
            ShowBoxToolbarTitle = "Box toolbars";
            ShowBoxToolbarDescription = "Shows or hides the toolbars of the boxes.";
            FunctionWindowTitle = "Functions";
            FunctionWindowDescription = "Opens the function pad.";
            SymbolWindowTitle = "Symbols";
            SymbolWindowDescription = "Opens the symbol pad.";
            NumberKeypadTitle = "Number pad";
            NumberKeypadDescription = "Opens the number pad.";
            VirtualKeyboardTitle = "Keyboard";
            VirtualKeyboardDescription = "Opens the on-screen keyboard.";
            QuantityTableTitle = "Quantities";
            QuantityTableDescription = "Opens the table of quantities and units.";
            NewTextFileTitle = "Text file";
            NewTextFileDescription = "Inserts a text file as a text box.";
            NewImageFileTitle = "Image file";
            NewImageFileDescription = "Inserts an image file as an image box.";
            NewTextBoxTitle = "Text box";
            NewTextBoxDescription = "Inserts a new text box.";
            NewChartBoxTitle = "Chart";
            NewChartBoxDescription = "Inserts a new chart box.";
            NewSliderTitle = "Slider";
            NewSliderDescription = "Inserts a new slider.";
            NewProgramBoxTitle = "Program";
            NewProgramBoxDescription = "Inserts a new program box.";
            PasteImageTitle = "Paste image";
            PasteImageDescription = "Inserts the image of the clipboard as an image box.";
            NewLabelTitle = "Label";
            NewLabelDescription = "Inserts a new label.";
            LockWorkSpaceTitle = "Lock worksheet";
            LockWorkSpaceDescription = "Locks the worksheet against changes or unlocks it.";
            UnlockCellsTitle = "Unlock cells";
            UnlockCellsDescription = "The selected cells stay editable on a locked worksheet.";
            ResetUnlockCellsTitle = "Lock cells";
            ResetUnlockCellsDescription = "Locks the selected unlocked cells again.";
            SetRemarkTitle = "Remark";
            SetRemarkDescription = "Marks the selection as a remark.";
            ClearRemarkTitle = "Clear remark";
            ClearRemarkDescription = "Removes the remark mark from the selection.";
            AutocalcTitle = "Autocalc";
            // The single quotes around '=' are part of the text shown.
            AutocalcDescription = "Calculates each time '=' is typed.";
            ClearAllTitle = "Clear all";
            ClearAllDescription = "Deletes the whole worksheet.";
            ClearAllFooterTitle = "F6";
            // ResetTitle is the title of the delete-results command; see the field declarations
            // for its name.
            ResetTitle = "Delete results";
            DeleteResultsDescription = "Deletes all results; the formulas stay.";
            DeleteResultsFooterTitle = "F7";
            StopCalculationTitle = "Stop";
            StopCalculationDescription = "Stops the running calculation.";
            // The footer lists two keys for the same command.
            EnterTitle = "Calculate";
            ReturnDescription = "Calculates the worksheet.";
            ReturnFooterTitle = "F8 or Ctrl+Enter";
            mathPrefixButtonTitle = "Prefix";
            // The µ and π characters in these texts are stored as they are, with no escape.
            mathPrefixButtonDescription = "Shows results with a unit prefix such as k, M, m or µ.";
            mathPrefixButtonFooterDescription = "Auto picks the prefix that fits the value.";
            mathPrefixMenuItemAutoTitle = "Auto";
            mathPrefixMenuItemAutoDescription = "Picks the prefix that fits the value.";
            MenuDisplayModeTitle = "Result format";
            MenuDisplayModeDescription = "Fixed point, floating point, exponent, hex, date and other formats of the results.";
            mathDegreesTitle = "Degrees";
            mathDegreesDescription = "Angles in degrees: a full circle is 360°.";
            mathRadiansTitle = "Radians";
            mathRadiansDescription = "Angles in radians: a full circle is 2π.";
            mathGradiansTitle = "Gradians";
            mathGradiansDescription = "Angles in gradians: a full circle is 400 gon.";
            mathFontFamilyTitle = "Font";
            mathFontFamilyDescription = "Font of the math boxes.";
            mathFontSizeTitle = "Font size";
            mathFontSizeDescription = "Font size of the math boxes.";
            mathSuperscriptTitle = "Superscript";
            mathSuperscriptDescription = "Writes raised, for an exponent.";
            mathSubscriptTitle = "Subscript";
            mathSubscriptDescription = "Writes lowered, for an index.";
            mathDecimalPlacesTitle = "Places";
            mathDecimalPlacesDescription = "Decimal places (fixed point) or significant digits (floating point) of the results.";
            LabelTransparentTitle = "Transparent";
            TransparentDescription = "The label has no background.";
            LabelFrontSettingsTitle = "Font";
            LabelFrontSettingsDescription = "Sets the font of the label.";
            LabelBackColorTitle = "Background colour";
            LabelBackColorDescription = "Sets the background colour of the label.";
            LabelFrontColorTitle = "Text colour";
            LabelFrontColorDescription = "Sets the text colour of the label.";
            LabelTextTitle = "Text";
            LabelTextDescription = "Text of the label.";
            RotationAngleTitle = "Angle";
            RotationAngleDescription = "Rotation of the label in degrees.";
            LabelReferenceTitle = "Reference";
            LabelReferenceDescription = "Links the label to a cell.";
            // These English toolbar texts are what InitBoxToolTips records and later looks for on
            // the controls. If two ToolTip fields held the same text, every control showing it
            // would take the new text of whichever field GetFields lists first. For that reason
            // these texts are all different from each other.
            BoxCloseToolTip = "Delete box";
            BoxHideToolbarToolTip = "Hide toolbar";
            BoxSendToBackToolTip = "Send to back";
            ChartPrintToolTip = "Print chart";
            ChartCopyToolTip = "Copy chart";
            ChartUndockedToolTip = "Undock or dock chart";
            ChartReferenceToolTip = "Reference of the Y axis";
            ChartReferenceXAxisToolTip = "Reference of the X axis";
            ChartTypeToolTip = "Chart type";
            ChartLegendSettingsToolTip = "Legend settings";
            ChartAxesSettingsToolTip = "Axes settings";
            ChartBackgroundToolTip = "Chart background";
            ChartShowLegendToolTip = "Show legend";
            ChartShowAxisToolTip = "Show axes";
            ChartShowLabelToolTip = "Show formula labels";
            ChartShow3DToolTip = "3D view";
            ImageCopyToolTip = "Copy image";
            ImageOriginalSizeToolTip = "Original size";
            ImageMaintainRatioToolTip = "Keep aspect ratio";
            ProgramSaveToolTip = "Save program";
            ProgramSaveAsToolTip = "Save program as";
            ProgramPrintToolTip = "Print program";
            SliderReferenceToolTip = "Reference of the slider";
            SliderSelectionToolTip = "Range of the slider";
            SliderAutocalcToolTip = "Calculate while sliding";
            TextWordWrapToolTip = "Word wrap";
            TextFontDialogToolTip = "Font";
            TextFontSizeIncToolTip = "Larger font";
            TextFontSizeDecToolTip = "Smaller font";
            TextBoldToolTip = "Bold";
            TextItalicToolTip = "Italic";
            TextUnderlineToolTip = "Underline";
            TextStrikeThroughToolTip = "Strikethrough";
            TextForeColorToolTip = "Text colour";
            TextBackColorToolTip = "Highlight colour";
            TextSuperScriptToolTip = "Superscript";
            TextSubScriptToolTip = "Subscript";
            TextAlignLeftToolTip = "Align left";
            TextAlignCenterToolTip = "Centre";
            TextAlignRightToolTip = "Align right";
            TextSelectAllToolTip = "Select all";
            // GetTips hands out one of these three texts next to the function name.
            FunctionTip = "Function of one argument.";
            MultiArgFunctionTip = "Function of several arguments.";
            OperatorTip = "Operator.";
        }

        /// <summary>
        /// The German counterpart of InitToolTipsEng. It sets the same fields, so switching between
        /// the two and then calling InitBoxToolTips changes the box toolbar texts in both
        /// directions.
        /// </summary>
        public static void InitToolTipsGer()
        {
            ReloadTitle = "Neu laden";
            ReloadDescription = "Lädt das gespeicherte Arbeitsblatt neu.";
            // German footers name the keys Strg and Eingabe where the English ones say Ctrl and
            // Enter; the F6, F7 and F8 footers are the same in both.
            ReloadFooterTitle = "Strg+Alt+R";
            OpenTitle = "Öffnen";
            OpenDescription = "Öffnet ein Arbeitsblatt oder eine Datei.";
            OpenFooterTitle = "Strg+Alt+O";
            SaveTitle = "Speichern";
            SaveDescription = "Speichert das Arbeitsblatt.";
            SaveFooterTitle = "Strg+Alt+S";
            PrintWorksheetTitle = "Drucken";
            PrintWorksheetDescription = "Druckt das Arbeitsblatt.";
            PrintWorksheetFooterTitle = "Siehe auch: Seite einrichten";
            PreviewWorksheetTitle = "Druckvorschau";
            PreviewWorksheetDescription = "Zeigt das Arbeitsblatt so, wie es gedruckt wird.";
            PageSetupTitle = "Seite einrichten";
            PageSetupDescription = "Legt Drucker, Papier und Ränder fest.";
            UndoTitle = "Rückgängig";
            UndoDescription = "Macht die letzte Änderung rückgängig.";
            UndoFooterTitle = "Strg+Alt+Z";
            RedoTitle = "Wiederholen";
            RedoDescription = "Stellt die zuletzt rückgängig gemachte Änderung wieder her.";
            RedoFooterTitle = "Strg+Alt+Y";
            CutTitle = "Ausschneiden";
            CutDescription = "Verschiebt die Auswahl in die Zwischenablage.";
            CutFooterTitle = "Strg+X";
            CopyTitle = "Kopieren";
            CopyDescription = "Kopiert die Auswahl in die Zwischenablage.";
            CopyFooterTitle = "Strg+C";
            PasteTitle = "Einfügen";
            PasteDescription = "Fügt den Inhalt der Zwischenablage ein.";
            PasteFooterTitle = "Strg+V";
            DeleteSelectionTitle = "Löschen";
            DeleteSelectionDescription = "Löscht die Auswahl.";
            ShowMathGridTitle = "Raster";
            ShowMathGridDescription = "Blendet das Raster der Rechenfelder ein oder aus.";
            ShowBordersTitle = "Rahmen";
            ShowBordersDescription = "Blendet die Rahmen der Felder ein oder aus.";
            ShowBoxToolbarTitle = "Feldsymbolleisten";
            ShowBoxToolbarDescription = "Blendet die Symbolleisten der Felder ein oder aus.";
            FunctionWindowTitle = "Funktionen";
            FunctionWindowDescription = "Öffnet die Funktionstafel.";
            SymbolWindowTitle = "Symbole";
            SymbolWindowDescription = "Öffnet die Symboltafel.";
            NumberKeypadTitle = "Zahlenblock";
            NumberKeypadDescription = "Öffnet den Zahlenblock.";
            VirtualKeyboardTitle = "Tastatur";
            VirtualKeyboardDescription = "Öffnet die Bildschirmtastatur.";
            QuantityTableTitle = "Größen";
            QuantityTableDescription = "Öffnet die Tabelle der Größen und Einheiten.";
            NewTextFileTitle = "Textdatei";
            NewTextFileDescription = "Fügt eine Textdatei als Textfeld ein.";
            NewImageFileTitle = "Bilddatei";
            NewImageFileDescription = "Fügt eine Bilddatei als Bildfeld ein.";
            NewTextBoxTitle = "Textfeld";
            NewTextBoxDescription = "Fügt ein neues Textfeld ein.";
            NewChartBoxTitle = "Diagramm";
            NewChartBoxDescription = "Fügt ein neues Diagrammfeld ein.";
            NewSliderTitle = "Schieberegler";
            NewSliderDescription = "Fügt einen neuen Schieberegler ein.";
            NewProgramBoxTitle = "Programm";
            NewProgramBoxDescription = "Fügt ein neues Programmfeld ein.";
            PasteImageTitle = "Bild einfügen";
            PasteImageDescription = "Fügt das Bild der Zwischenablage als Bildfeld ein.";
            NewLabelTitle = "Beschriftung";
            NewLabelDescription = "Fügt eine neue Beschriftung ein.";
            LockWorkSpaceTitle = "Arbeitsblatt sperren";
            LockWorkSpaceDescription = "Sperrt das Arbeitsblatt gegen Änderungen oder gibt es frei.";
            UnlockCellsTitle = "Zellen freigeben";
            UnlockCellsDescription = "Die gewählten Zellen bleiben auf einem gesperrten Arbeitsblatt bearbeitbar.";
            ResetUnlockCellsTitle = "Zellen sperren";
            ResetUnlockCellsDescription = "Sperrt die gewählten freigegebenen Zellen wieder.";
            SetRemarkTitle = "Bemerkung";
            SetRemarkDescription = "Markiert die Auswahl als Bemerkung.";
            ClearRemarkTitle = "Bemerkung aufheben";
            ClearRemarkDescription = "Hebt die Bemerkung der Auswahl auf.";
            AutocalcTitle = "Autom. Berechnung";
            AutocalcDescription = "Berechnet bei jeder Eingabe von '='.";
            ClearAllTitle = "Alles löschen";
            ClearAllDescription = "Löscht das ganze Arbeitsblatt.";
            ClearAllFooterTitle = "F6";
            ResetTitle = "Ergebnisse löschen";
            DeleteResultsDescription = "Löscht alle Ergebnisse; die Formeln bleiben.";
            DeleteResultsFooterTitle = "F7";
            StopCalculationTitle = "Anhalten";
            StopCalculationDescription = "Hält die laufende Berechnung an.";
            EnterTitle = "Berechnen";
            ReturnDescription = "Berechnet das Arbeitsblatt.";
            ReturnFooterTitle = "F8 oder Strg+Eingabe";
            mathPrefixButtonTitle = "Präfix";
            mathPrefixButtonDescription = "Zeigt Ergebnisse mit einem Vorsatz wie k, M, m oder µ.";
            mathPrefixButtonFooterDescription = "Auto wählt den Vorsatz, der zum Wert passt.";
            mathPrefixMenuItemAutoTitle = "Auto";
            mathPrefixMenuItemAutoDescription = "Wählt den Vorsatz, der zum Wert passt.";
            MenuDisplayModeTitle = "Ergebnisformat";
            MenuDisplayModeDescription = "Festkomma, Gleitkomma, Exponent, Hex, Datum und weitere Formate der Ergebnisse.";
            mathDegreesTitle = "Grad";
            mathDegreesDescription = "Winkel in Grad: der Vollkreis hat 360°.";
            mathRadiansTitle = "Bogenmaß";
            mathRadiansDescription = "Winkel im Bogenmaß: der Vollkreis hat 2π.";
            mathGradiansTitle = "Gon";
            mathGradiansDescription = "Winkel in Gon: der Vollkreis hat 400 gon.";
            mathFontFamilyTitle = "Schrift";
            mathFontFamilyDescription = "Schrift der Rechenfelder.";
            mathFontSizeTitle = "Schriftgröße";
            mathFontSizeDescription = "Schriftgröße der Rechenfelder.";
            mathSuperscriptTitle = "Hochgestellt";
            mathSuperscriptDescription = "Schreibt hochgestellt, für einen Exponenten.";
            mathSubscriptTitle = "Tiefgestellt";
            mathSubscriptDescription = "Schreibt tiefgestellt, für einen Index.";
            mathDecimalPlacesTitle = "Stellen";
            mathDecimalPlacesDescription = "Nachkommastellen (Festkomma) oder gültige Stellen (Gleitkomma) der Ergebnisse.";
            // "Transparent" and "Auto" read the same in both languages, so switching leaves them
            // unchanged.
            LabelTransparentTitle = "Transparent";
            TransparentDescription = "Die Beschriftung hat keinen Hintergrund.";
            LabelFrontSettingsTitle = "Schrift";
            LabelFrontSettingsDescription = "Legt die Schrift der Beschriftung fest.";
            LabelBackColorTitle = "Hintergrundfarbe";
            LabelBackColorDescription = "Legt die Hintergrundfarbe der Beschriftung fest.";
            LabelFrontColorTitle = "Textfarbe";
            LabelFrontColorDescription = "Legt die Textfarbe der Beschriftung fest.";
            LabelTextTitle = "Text";
            LabelTextDescription = "Text der Beschriftung.";
            RotationAngleTitle = "Winkel";
            RotationAngleDescription = "Drehung der Beschriftung in Grad.";
            LabelReferenceTitle = "Bezug";
            LabelReferenceDescription = "Verknüpft die Beschriftung mit einer Zelle.";
            // Like the English set, these toolbar texts all differ from each other, so the swap
            // back to English maps each one to a single field.
            BoxCloseToolTip = "Feld löschen";
            BoxHideToolbarToolTip = "Symbolleiste ausblenden";
            BoxSendToBackToolTip = "In den Hintergrund";
            ChartPrintToolTip = "Diagramm drucken";
            ChartCopyToolTip = "Diagramm kopieren";
            ChartUndockedToolTip = "Diagramm abdocken oder andocken";
            ChartReferenceToolTip = "Bezug der Y-Achse";
            ChartReferenceXAxisToolTip = "Bezug der X-Achse";
            ChartTypeToolTip = "Diagrammtyp";
            ChartLegendSettingsToolTip = "Legende einstellen";
            ChartAxesSettingsToolTip = "Achsen einstellen";
            ChartBackgroundToolTip = "Diagrammhintergrund";
            ChartShowLegendToolTip = "Legende anzeigen";
            ChartShowAxisToolTip = "Achsen anzeigen";
            ChartShowLabelToolTip = "Formelbeschriftung anzeigen";
            ChartShow3DToolTip = "3D-Ansicht";
            ImageCopyToolTip = "Bild kopieren";
            ImageOriginalSizeToolTip = "Originalgröße";
            ImageMaintainRatioToolTip = "Seitenverhältnis beibehalten";
            ProgramSaveToolTip = "Programm speichern";
            ProgramSaveAsToolTip = "Programm speichern unter";
            ProgramPrintToolTip = "Programm drucken";
            SliderReferenceToolTip = "Bezug des Schiebereglers";
            SliderSelectionToolTip = "Bereich des Schiebereglers";
            SliderAutocalcToolTip = "Beim Schieben berechnen";
            TextWordWrapToolTip = "Zeilenumbruch";
            TextFontDialogToolTip = "Schriftart";
            TextFontSizeIncToolTip = "Schrift vergrößern";
            TextFontSizeDecToolTip = "Schrift verkleinern";
            TextBoldToolTip = "Fett";
            TextItalicToolTip = "Kursiv";
            TextUnderlineToolTip = "Unterstrichen";
            TextStrikeThroughToolTip = "Durchgestrichen";
            TextForeColorToolTip = "Schriftfarbe";
            TextBackColorToolTip = "Hervorhebungsfarbe";
            TextSuperScriptToolTip = "Hochgestellt";
            TextSubScriptToolTip = "Tiefgestellt";
            TextAlignLeftToolTip = "Linksbündig";
            TextAlignCenterToolTip = "Zentriert";
            TextAlignRightToolTip = "Rechtsbündig";
            TextSelectAllToolTip = "Alles markieren";
            FunctionTip = "Funktion mit einem Argument.";
            MultiArgFunctionTip = "Funktion mit mehreren Argumenten.";
            // OperatorTip is "Operator." in both languages, so the operator help does not change
            // on a switch.
            OperatorTip = "Operator.";
        }

        /// <summary>
        /// Gives the ribbon tooltip a grey border one unit thick on each side.
        /// </summary>
        public static void SetBorder(RibbonToolTip tip)
        {
            tip.BorderBrush = Brushes.Gray;
            tip.BorderThickness = new Thickness(1);
        }

        // the toolbars of the boxes already on the worksheet take the texts of the new language
        public static void InitBoxToolTips()
        {
            // Maps each old toolbar text to its new text for this call.
            Dictionary<string, string> change = new Dictionary<string, string>();
            // GetFields without flags returns only the public fields, which are all static here;
            // the private boxTips is left out, and the order of the returned fields is not
            // guaranteed.
            foreach (FieldInfo field in typeof(ToolTips).GetFields())
            {
                if (field.FieldType == typeof(string) && field.Name.EndsWith("ToolTip"))
                {
                    // GetValue(null) is enough because the fields are static.
                    string text = (string)field.GetValue(null);
                    string old;
                    // A pair is added only when a text was recorded on an earlier call, that text
                    // is not null, and it differs from the current one. On the first call boxTips
                    // is empty, so nothing is added. Example: English, then German, gives "Delete
                    // box" → "Feld löschen".
                    if (boxTips.TryGetValue(field.Name, out old) && old != null && old != text && !change.ContainsKey(old))
                        change.Add(old, text);
                    // The current text is recorded even when it is unchanged or null, so the next
                    // call compares against this language.
                    boxTips[field.Name] = text;
                }
            }
            // When nothing changed, as on the first call, the boxes are not walked at all.
            if (change.Count == 0) return;

            // Only each box's direct Controls are checked, and among them only an ElementHost that
            // has a WPF child.
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                foreach (System.Windows.Forms.Control c in b.Controls)
                {
                    if (c is ElementHost && ((ElementHost)c).Child != null)
                        SetBoxToolTips(((ElementHost)c).Child, change);
                }
            }
        }

        /// <summary>
        /// Walks the logical tree depth first and replaces a tooltip only when it is a string equal
        /// to an old text. A tooltip of any other type is left alone, as is a string that matches
        /// no old text.
        /// </summary>
        private static void SetBoxToolTips(DependencyObject d, Dictionary<string, string> change)
        {
            string text;
            FrameworkElement e = d as FrameworkElement;
            if (e != null && e.ToolTip is string && change.TryGetValue((string)e.ToolTip, out text))
                e.ToolTip = text;

            foreach (object child in LogicalTreeHelper.GetChildren(d))
            {
                // Logical children that are not DependencyObjects, such as plain string content,
                // have no tooltip and are skipped.
                if (child is DependencyObject)
                    SetBoxToolTips((DependencyObject)child, change);
            }
        }

        // F1 on a function name in a math box
        public static bool GetTips(string name, ref object[] tips)
        {
            // Only the typed name is lower-cased, so a function is found only if its stored name
            // is lower case; Find returns the first match.
            Functions f = Tools.functions.Find(x => x.name.Equals(name.ToLower()));
            // On false, tips is left as the caller passed it.
            if (f == null) return false;

            // IsOperator is tested first, so a function flagged both as an operator and as
            // multi-argument gets OperatorTip.
            if (f.IsOperator)
                tips = new object[] { f.name, OperatorTip };
            else if (f.IsMultiArg)
                tips = new object[] { f.name, MultiArgFunctionTip };
            else
                tips = new object[] { f.name, FunctionTip };
            // tips[0] is the stored name, not the text as typed.
            return true;
        }
    }
}
