/*
 * Links the main window's markup elements to the MainWindow fields that the rest of the class
 * works with, and attaches the window's event handlers to those elements. When the window's markup
 * is loaded, the WPF loader calls Connect once for each numbered element, passing a connection id
 * and the element instance. The method casts the instance to the control type expected for that
 * id, stores it in a field and, for interactive elements, subscribes a handler. Many menu items
 * and toolbar buttons are given the same handler, so one action can be started from either place.
 * A field is filled only when its own id arrives, so code that reads these fields has to run after
 * loading has finished.
 */
namespace AlraVio
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : System.Windows.Window, System.IDisposable, System.Windows.Markup.IComponentConnector
    {
        #region Public Methods

        /// <summary>
        /// Implements IComponentConnector.Connect explicitly, so it can only be called through an
        /// IComponentConnector reference and not as a member of MainWindow. The attributes make the
        /// debugger step over it as non-user code and hide it from editor completion lists. It has
        /// no return value: its whole effect is the field it fills for the given id and, in some
        /// cases, one event subscription on that element.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Each id from 1 to 303 selects exactly one element. The ids have to match the
            // numbering the markup loader uses. If they drift apart, a case receives an element of
            // the wrong type and its explicit cast throws InvalidCastException. A null target
            // passes the cast and leaves the field null.
            switch (connectionId)
            {
                // Example: the loader calls Connect(1, grid). The grid is stored in MainGrid, and
                // the return ends the call at once. It skips the remaining cases and the flag
                // assignment after the switch.
                case 1:
                    this.MainGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 2:
                    // A RowDefinition is not a visual element, yet it gets an id and a field like
                    // any control. This lets the window's code reach the row object through
                    // RowTooltray.
                    this.RowTooltray = ((System.Windows.Controls.RowDefinition)(target));
                    return;
                case 3:
                    // HostMainPanel and hostMainPanel differ only in the case of their first
                    // letter. C# treats them as two separate fields: here the WPF WindowsFormsHost
                    // container, and in the next case a Windows Forms Panel. Keep the two apart
                    // when editing.
                    this.HostMainPanel = ((System.Windows.Forms.Integration.WindowsFormsHost)(target));
                    return;
                case 4:
                    // The Windows Forms Panel arrives as its own connection and is stored
                    // separately from its WPF host. This gives code direct access to the
                    // Forms-side panel without going through the host's Child property.
                    this.hostMainPanel = ((System.Windows.Forms.Panel)(target));
                    return;
                case 5:
                    this.VScrollBar = ((System.Windows.Controls.Primitives.ScrollBar)(target));
                    // The field is assigned first and the subscription then goes through that
                    // field. Swapping the two lines would subscribe on the field's earlier value,
                    // which would throw NullReferenceException if that value were still null. The
                    // handler receives both the old and the new scroll value as doubles.
                    this.VScrollBar.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.VScrollBar_ValueChanged);
                    return;
                case 6:
                    this.HScrollBar = ((System.Windows.Controls.Primitives.ScrollBar)(target));
                    // The horizontal scrollbar follows the same assign-then-subscribe order. It
                    // uses its own handler, so vertical and horizontal scrolling can be handled
                    // separately.
                    this.HScrollBar.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.HScrollBar_ValueChanged);
                    return;
                case 7:
                    // Ids 7 to 11 hold the start page's ScrollViewer and its StackPanels. No
                    // handler is attached to any of them here; they are stored only so the
                    // window's code can reach them.
                    this.StartPageViewer = ((System.Windows.Controls.ScrollViewer)(target));
                    return;
                case 8:
                    this.StartPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 9:
                    this.MenuStack = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 10:
                    this.StartColumn1 = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 11:
                    this.StartColumn2 = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 12:
                    // The top ToolBarPanel and the main Menu get fields but no events. Their menu
                    // items arrive as separate connections with their own ids, starting at 14.
                    this.ToolBarPanelTop = ((System.Windows.Controls.Primitives.ToolBarPanel)(target));
                    return;
                case 13:
                    this.MainMenu = ((System.Windows.Controls.Menu)(target));
                    return;
                case 14:
                    // File, Open and Reopen are stored without a Click handler. Unlike Save at id
                    // 17, any reaction to clicking them has to be wired outside this method.
                    this.MenuItemFile = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 15:
                    this.MenuItemOpen = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 16:
                    this.MenuItemReopen = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 17:
                    this.MenuItemSave = ((System.Windows.Controls.MenuItem)(target));
                    // FileSave_Click is also attached to ButtonSave at id 106. The handler
                    // therefore runs with either a MenuItem or a Button as its sender and should
                    // not depend on the sender's type.
                    this.MenuItemSave.Click += new System.Windows.RoutedEventHandler(this.FileSave_Click);
                    return;
                case 18:
                    this.MenuItemSaveAs = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemSaveAs.Click += new System.Windows.RoutedEventHandler(this.FileSaveAs_Click);
                    return;
                case 19:
                    this.MenuItemSaveAsDemo = ((System.Windows.Controls.MenuItem)(target));
                    // Save As Demo has its own handler, separate from FileSaveAs_Click at id 18.
                    // The two menu items therefore start different code paths.
                    this.MenuItemSaveAsDemo.Click += new System.Windows.RoutedEventHandler(this.FileSaveAsDemo_Click);
                    return;
                case 20:
                    this.MenuItemPageSetup = ((System.Windows.Controls.MenuItem)(target));
                    // Page setup, preview and print, ids 20 to 22, use the same handlers as
                    // toolbar buttons 108, 111 and 113. Changing one of these handlers changes
                    // what both the menu and the toolbar do.
                    this.MenuItemPageSetup.Click += new System.Windows.RoutedEventHandler(this.PageSetup_Click);
                    return;
                case 21:
                    this.MenuItemPrintPreView = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemPrintPreView.Click += new System.Windows.RoutedEventHandler(this.PreviewWorksheet_Click);
                    return;
                case 22:
                    this.MenuItemPrint = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemPrint.Click += new System.Windows.RoutedEventHandler(this.PrintWorksheet_Click);
                    return;
                case 23:
                    this.MenuItemExit = ((System.Windows.Controls.MenuItem)(target));
                    // Exit is handled only from the menu. No toolbar id in this switch attaches
                    // MenuItemExit_Click.
                    this.MenuItemExit.Click += new System.Windows.RoutedEventHandler(this.MenuItemExit_Click);
                    return;
                case 24:
                    // The edit items Undo, Redo, Cut, Copy, Paste and Delete, ids 24 to 31, get no
                    // handler here. The same is true of their toolbar buttons at ids 116 to 127,
                    // so this method wires neither path for these actions.
                    this.MenuItemUndo = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 25:
                    this.MenuItemRedo = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 26:
                    // The separators are named and stored like the menu items around them, so code
                    // can reach them through MenuItemEditSeperator1 and, at id 30,
                    // MenuItemEditSeperator2.
                    this.MenuItemEditSeperator1 = ((System.Windows.Controls.Separator)(target));
                    return;
                case 27:
                    this.MenuItemEditCut = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 28:
                    this.MenuItemEditCopy = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 29:
                    this.MenuItemEditPaste = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 30:
                    this.MenuItemEditSeperator2 = ((System.Windows.Controls.Separator)(target));
                    return;
                case 31:
                    this.MenuItemEditDelete = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 32:
                    this.MenuItemFunctionPanel = ((System.Windows.Controls.MenuItem)(target));
                    // Function panel, number pad, symbol pad, virtual keyboard and quantities
                    // table, ids 32 to 36, share their handlers with toolbar buttons 135, 137,
                    // 139, 141 and 143. Each handler is therefore subscribed twice, once per
                    // source element.
                    this.MenuItemFunctionPanel.Click += new System.Windows.RoutedEventHandler(this.FunctionWindow_Click);
                    return;
                case 33:
                    this.MenuItemNumberPad = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemNumberPad.Click += new System.Windows.RoutedEventHandler(this.NumberKeypad_Click);
                    return;
                case 34:
                    this.MenuItemSymbolPad = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemSymbolPad.Click += new System.Windows.RoutedEventHandler(this.SymbolWindow_Click);
                    return;
                case 35:
                    this.MenuItemVirtualKeyboard = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemVirtualKeyboard.Click += new System.Windows.RoutedEventHandler(this.VirtualKeyboard_Click);
                    return;
                case 36:
                    this.MenuItemQuantitiesTable = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemQuantitiesTable.Click += new System.Windows.RoutedEventHandler(this.QuantitiesTable_Click);
                    return;
                case 37:
                    this.MenuItemViewGrid = ((System.Windows.Controls.MenuItem)(target));
                    // The grid and border toggles at ids 37 and 38 reuse the handlers of
                    // ButtonShowGrid at id 129 and ButtonShowFrames at id 131.
                    this.MenuItemViewGrid.Click += new System.Windows.RoutedEventHandler(this.ShowMathGrid_Click);
                    return;
                case 38:
                    this.MenuItemShowBorders = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemShowBorders.Click += new System.Windows.RoutedEventHandler(this.ShowBorders_Click);
                    return;
                case 39:
                    // MenuItemScreenModes is a plain MenuItem. The four items after it, ids 40 to
                    // 43, are cast to the project type ScreenModeMenuItem, so the markup must
                    // declare them with that exact type or the cast fails. No handler is attached
                    // to them in this switch.
                    this.MenuItemScreenModes = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 40:
                    this.MenuItemInterfaceClassic = ((AlraVio.ScreenModeMenuItem)(target));
                    return;
                case 41:
                    this.MenuItemInterfaceSmall = ((AlraVio.ScreenModeMenuItem)(target));
                    return;
                case 42:
                    this.MenuItemInterfaceMedium = ((AlraVio.ScreenModeMenuItem)(target));
                    return;
                case 43:
                    this.MenuItemInterfaceLarge = ((AlraVio.ScreenModeMenuItem)(target));
                    return;
                case 44:
                    this.MenuItemMainToolbar = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 45:
                    // Ids 45 to 48 must be ToolBoxVisionMenuItem instances. Like the screen mode
                    // items, they receive no subscription here.
                    this.MenuItemMainToolbar2Bands = ((AlraVio.ToolBoxVisionMenuItem)(target));
                    return;
                case 46:
                    this.MenuItemMainToolbar3Bands = ((AlraVio.ToolBoxVisionMenuItem)(target));
                    return;
                case 47:
                    this.MenuItemMainToolbarCustom = ((AlraVio.ToolBoxVisionMenuItem)(target));
                    return;
                case 48:
                    this.MenuItemMainToolbarRibbon = ((AlraVio.ToolBoxVisionMenuItem)(target));
                    return;
                case 49:
                    this.MenuItemColor = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 50:
                    this.MenuItemColorWhite = ((System.Windows.Controls.MenuItem)(target));
                    // Each of the three color items has its own Click handler. This is unlike the
                    // prefix items further down, which all share one handler.
                    this.MenuItemColorWhite.Click += new System.Windows.RoutedEventHandler(this.MenuItemColorWhite_Click);
                    return;
                case 51:
                    this.MenuItemColorLight = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemColorLight.Click += new System.Windows.RoutedEventHandler(this.MenuItemColorLight_Click);
                    return;
                case 52:
                    this.MenuItemColorBlue = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemColorBlue.Click += new System.Windows.RoutedEventHandler(this.MenuItemColorBlue_Click);
                    return;
                case 53:
                    this.MenuItemBoxesToolbars = ((System.Windows.Controls.MenuItem)(target));
                    // ShowBoxesToolbars_Click is also attached to the RadioButton at id 133. The
                    // sender can therefore be either a MenuItem or a RadioButton.
                    this.MenuItemBoxesToolbars.Click += new System.Windows.RoutedEventHandler(this.ShowBoxesToolbars_Click);
                    return;
                case 54:
                    // In the insert group, ids 54 to 65, only the text box, program box and
                    // microphone items get handlers: ids 57, 63 and 64. The others are stored
                    // without one.
                    this.MenuItemInsertImageFile = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 55:
                    this.MenuItemInsertTextFile = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 56:
                    this.MenuItemInsertExelFile = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 57:
                    this.MenuItemInsertTextBox = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemInsertTextBox.Click += new System.Windows.RoutedEventHandler(this.NewTextbox_Click);
                    return;
                case 58:
                    this.MenuItemInsertChartBox = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 59:
                    this.MenuItemInsertImageBox = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 60:
                    this.MenuItemInsertLabel = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 61:
                    // This RibbonToolTip sits among the menu items and has its own id. Its field
                    // gives code a way to set the tooltip of the label item.
                    this.MenuItemNewLabelToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 62:
                    this.MenuItemInsertSliderBox = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 63:
                    this.MenuItemInsertProgramBox = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemInsertProgramBox.Click += new System.Windows.RoutedEventHandler(this.NewProEditbox_Click);
                    return;
                case 64:
                    this.MenuItemInsertMicrophone = ((System.Windows.Controls.MenuItem)(target));
                    // Inserting a microphone box is wired only from this menu item. No toolbar
                    // button in this switch attaches NewMicrophoneBox_Click.
                    this.MenuItemInsertMicrophone.Click += new System.Windows.RoutedEventHandler(this.NewMicrophoneBox_Click);
                    return;
                case 65:
                    this.MenuItemDeleteBox = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 66:
                    this.MenuItemLockPage = ((System.Windows.Controls.MenuItem)(target));
                    // The page lock, unlock cells and reset cells items, ids 66 to 68, share
                    // handlers with ButtonLock at 241, ButtonUnlockCells at 243 and
                    // ButtonResetUnlockedCells at 245. ButtonLock is a RadioButton, so
                    // PageLock_Click can receive either a MenuItem or a RadioButton.
                    this.MenuItemLockPage.Click += new System.Windows.RoutedEventHandler(this.PageLock_Click);
                    return;
                case 67:
                    this.MenuItemUnlockCells = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemUnlockCells.Click += new System.Windows.RoutedEventHandler(this.UnlockCells_Click);
                    return;
                case 68:
                    this.MenuItemResetUnlockedCells = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemResetUnlockedCells.Click += new System.Windows.RoutedEventHandler(this.ResetUnlockCells_Click);
                    return;
                case 69:
                    // The set and clear remark items, ids 69 and 70, are stored without handlers.
                    // The same holds for the remark buttons at ids 247 and 249.
                    this.MenuItemSetRemark = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 70:
                    this.MenuItemClearRemark = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 71:
                    this.MenuItemAutocalc = ((System.Windows.Controls.MenuItem)(target));
                    // RadioButtonToolsAutocalc_Click runs both for this menu item and for the
                    // RadioButton at id 251.
                    this.MenuItemAutocalc.Click += new System.Windows.RoutedEventHandler(this.RadioButtonToolsAutocalc_Click);
                    return;
                case 72:
                    this.MenuItemAccuracy = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 73:
                    this.MenuItemMathAccuracy14 = ((System.Windows.Controls.MenuItem)(target));
                    // The field MenuItemMathAccuracy14 is wired to
                    // RibbonButtonMathAccuracy15_Click. The field name and the handler name do not
                    // share a number, so search by handler name when tracing which item triggers
                    // it. Ids 74 and 75 each have a handler of their own.
                    this.MenuItemMathAccuracy14.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonMathAccuracy15_Click);
                    return;
                case 74:
                    this.MenuItemMathAccuracy24 = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemMathAccuracy24.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonMathAccuracy24_Click);
                    return;
                case 75:
                    this.MenuItemMathAccuracy128 = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemMathAccuracy128.Click += new System.Windows.RoutedEventHandler(this.MenuItemMathAccuracy128_Click);
                    return;
                case 76:
                    this.MenuButtonTooltips = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 77:
                    this.MenuTooltipEnglish = ((System.Windows.Controls.MenuItem)(target));
                    // The two tooltip language items each subscribe a separate handler. Their
                    // parent, MenuButtonTooltips at id 76, has none.
                    this.MenuTooltipEnglish.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuTooltipEnglish_Click);
                    return;
                case 78:
                    this.MenuTooltipGerman = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuTooltipGerman.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuTooltipGerman_Click);
                    return;
                case 79:
                    this.MenuButtonResultLanguarge = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 80:
                    this.MenuItemKeybordRegion = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 81:
                    this.MenuKeyboardEnglish = ((System.Windows.Controls.MenuItem)(target));
                    // Each keyboard region item, ids 81 to 84, has its own handler. The container
                    // MenuItemKeybordRegion at id 80 and MenuButtonResultLanguarge at id 79 are
                    // stored without one.
                    this.MenuKeyboardEnglish.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonKeyboardEnglish_Click);
                    return;
                case 82:
                    this.MenuKeyboardGerman = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuKeyboardGerman.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonKeyboardGerman_Click);
                    return;
                case 83:
                    this.MenuKeyboardItalian = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuKeyboardItalian.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonKeyboardItalian_Click);
                    return;
                case 84:
                    this.MenuKeyboardPortoguese = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuKeyboardPortoguese.Click += new System.Windows.RoutedEventHandler(this.RibbonButtonKeyboardPortoguese_Click);
                    return;
                case 85:
                    this.MenuItemHelp = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 86:
                    this.MenuItemAbout = ((System.Windows.Controls.MenuItem)(target));
                    // About and activation each have one handler. MenuItemVersion at id 88 has
                    // none.
                    this.MenuItemAbout.Click += new System.Windows.RoutedEventHandler(this.MenuItemAbout_Click);
                    return;
                case 87:
                    this.MenuItemActivation = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemActivation.Click += new System.Windows.RoutedEventHandler(this.MenuItemActivation_Click);
                    return;
                case 88:
                    this.MenuItemVersion = ((System.Windows.Controls.MenuItem)(target));
                    return;
                case 89:
                    this.MenuItemDesign = ((System.Windows.Controls.MenuItem)(target));
                    // Ids 89 to 92 are wired to handlers whose names end in _1. The handler names
                    // given here must match the methods exactly, or the class will not build.
                    this.MenuItemDesign.Click += new System.Windows.RoutedEventHandler(this.MenuItemDesign_Click_1);
                    return;
                case 90:
                    this.MenuItemPublic = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemPublic.Click += new System.Windows.RoutedEventHandler(this.MenuItemPublic_Click_1);
                    return;
                case 91:
                    this.MenuItemFreeWare = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemFreeWare.Click += new System.Windows.RoutedEventHandler(this.MenuItemFreeWare_Click_1);
                    return;
                case 92:
                    this.MenuItemFreeRegisted = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemFreeRegisted.Click += new System.Windows.RoutedEventHandler(this.MenuItemFreeRegisted_Click_1);
                    return;
                case 93:
                    this.MenuItemWriteToolTip = ((System.Windows.Controls.MenuItem)(target));
                    // The tooltip and hex items, ids 93 and 94, close the menu part of the
                    // numbering. From id 95 on, the ids belong to the chart panel and the
                    // toolbars.
                    this.MenuItemWriteToolTip.Click += new System.Windows.RoutedEventHandler(this.MenuItemWriteToolTip_Click);
                    return;
                case 94:
                    this.MenuItemHexAsInteger = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemHexAsInteger.Click += new System.Windows.RoutedEventHandler(this.MenuItemHexAsInteger_Click);
                    return;
                case 95:
                    // The chart info panel, its two canvases and the two reference buttons, ids 95
                    // to 99, are stored without handlers. buttonChartReference and
                    // buttonChartXReference start with a lower-case letter, unlike most fields
                    // here.
                    this.ChartInfoPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 96:
                    this.ChartRefernceCanvas = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 97:
                    this.buttonChartReference = ((System.Windows.Controls.Button)(target));
                    return;
                case 98:
                    this.ChartXReferenceCanvas = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 99:
                    this.buttonChartXReference = ((System.Windows.Controls.Button)(target));
                    return;
                case 100:
                    this.MainToolBarTray = ((System.Windows.Controls.ToolBarTray)(target));
                    // The tray is the only element in this switch with a SizeChanged subscription.
                    // The handler runs each time the tray's rendered size changes, for example
                    // when its toolbars wrap into more bands.
                    this.MainToolBarTray.SizeChanged += new System.Windows.SizeChangedEventHandler(this.MainToolBarTray_SizeChanged);
                    return;
                case 101:
                    // Each toolbar group begins with its ToolBar of the project type
                    // WPF.Controls.ToolBar, followed by pairs of a control and its RibbonToolTip.
                    // Example: ids 101 to 114 give ToolBarFiles, then ButtonReopen with id 103 as
                    // its tooltip, ButtonOpen with 105, and so on up to ButtonPrint with 114.
                    this.ToolBarFiles = ((WPF.Controls.ToolBar)(target));
                    return;
                case 102:
                    // Reopen and Open are stored but get no Click handler here. Their menu
                    // counterparts at ids 15 and 16 are not wired here either.
                    this.ButtonReopen = ((System.Windows.Controls.Button)(target));
                    return;
                case 103:
                    this.ButtonReloadToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 104:
                    this.ButtonOpen = ((System.Windows.Controls.Button)(target));
                    return;
                case 105:
                    this.ButtonOpenToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 106:
                    this.ButtonSave = ((System.Windows.Controls.Button)(target));
                    // ButtonSave shares FileSave_Click with MenuItemSave at id 17, so a click on
                    // either one runs the same save code.
                    this.ButtonSave.Click += new System.Windows.RoutedEventHandler(this.FileSave_Click);
                    return;
                case 107:
                    this.ButtonSaveToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 108:
                    this.ButtonPageSetup = ((System.Windows.Controls.Button)(target));
                    this.ButtonPageSetup.Click += new System.Windows.RoutedEventHandler(this.PageSetup_Click);
                    return;
                case 109:
                    // The Image named PageSetup falls between ButtonPageSetup and its tooltip. It
                    // is a separate connection from the button, which keeps the PageSetup_Click
                    // subscription.
                    this.PageSetup = ((System.Windows.Controls.Image)(target));
                    return;
                case 110:
                    this.ButtonPageSetupToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 111:
                    this.ButtonPreview = ((System.Windows.Controls.Button)(target));
                    this.ButtonPreview.Click += new System.Windows.RoutedEventHandler(this.PreviewWorksheet_Click);
                    return;
                case 112:
                    this.ButtonPreviewToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 113:
                    this.ButtonPrint = ((System.Windows.Controls.Button)(target));
                    this.ButtonPrint.Click += new System.Windows.RoutedEventHandler(this.PrintWorksheet_Click);
                    return;
                case 114:
                    this.ButtonPrintToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 115:
                    // The edit toolbar's buttons and tooltips, ids 116 to 127, are all stored
                    // without subscriptions.
                    this.ToolBarEdit = ((WPF.Controls.ToolBar)(target));
                    return;
                case 116:
                    this.ButtonUndo = ((System.Windows.Controls.Button)(target));
                    return;
                case 117:
                    this.ButtonUndoToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 118:
                    this.ButtonRedo = ((System.Windows.Controls.Button)(target));
                    return;
                case 119:
                    this.ButtonRedoToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 120:
                    this.ButtonCut = ((System.Windows.Controls.Button)(target));
                    return;
                case 121:
                    this.ButtonCutToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 122:
                    this.ButtonCopy = ((System.Windows.Controls.Button)(target));
                    return;
                case 123:
                    this.ButtonCopyToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 124:
                    this.ButtonPaste = ((System.Windows.Controls.Button)(target));
                    return;
                case 125:
                    this.ButtonPasteToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 126:
                    this.ButtonDelete = ((System.Windows.Controls.Button)(target));
                    return;
                case 127:
                    this.ButtonDeleteToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 128:
                    // ToolBarView opens the view group, ids 128 to 144. In this group every button
                    // subscribes the same handler as the matching View menu item.
                    this.ToolBarView = ((WPF.Controls.ToolBar)(target));
                    return;
                case 129:
                    this.ButtonShowGrid = ((System.Windows.Controls.Button)(target));
                    this.ButtonShowGrid.Click += new System.Windows.RoutedEventHandler(this.ShowMathGrid_Click);
                    return;
                case 130:
                    this.ButtonShowGridToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 131:
                    this.ButtonShowFrames = ((System.Windows.Controls.Button)(target));
                    this.ButtonShowFrames.Click += new System.Windows.RoutedEventHandler(this.ShowBorders_Click);
                    return;
                case 132:
                    this.ButtonShowFramesToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 133:
                    // ButtonShowToolsbars is a RadioButton, not a Button. Its Click event is
                    // raised on every click even if it is already checked, so the handler runs
                    // each time it is pressed.
                    this.ButtonShowToolsbars = ((System.Windows.Controls.RadioButton)(target));
                    this.ButtonShowToolsbars.Click += new System.Windows.RoutedEventHandler(this.ShowBoxesToolbars_Click);
                    return;
                case 134:
                    this.ButtonShowToolbarsToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 135:
                    this.ButtonFunctionPanel = ((System.Windows.Controls.Button)(target));
                    this.ButtonFunctionPanel.Click += new System.Windows.RoutedEventHandler(this.FunctionWindow_Click);
                    return;
                case 136:
                    this.ButtonFunctionPanelToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 137:
                    this.ButtonNumberPad = ((System.Windows.Controls.Button)(target));
                    this.ButtonNumberPad.Click += new System.Windows.RoutedEventHandler(this.NumberKeypad_Click);
                    return;
                case 138:
                    this.ButtonNumberPadToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 139:
                    this.ButtonSymbolPad = ((System.Windows.Controls.Button)(target));
                    this.ButtonSymbolPad.Click += new System.Windows.RoutedEventHandler(this.SymbolWindow_Click);
                    return;
                case 140:
                    this.ButtonSymbolPadToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 141:
                    this.ButtonVirtualKeyboard = ((System.Windows.Controls.Button)(target));
                    this.ButtonVirtualKeyboard.Click += new System.Windows.RoutedEventHandler(this.VirtualKeyboard_Click);
                    return;
                case 142:
                    this.ButtonVirtualKeyboardToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 143:
                    this.ButtonQuantitiesTable = ((System.Windows.Controls.Button)(target));
                    this.ButtonQuantitiesTable.Click += new System.Windows.RoutedEventHandler(this.QuantitiesTable_Click);
                    return;
                case 144:
                    this.ButtonQuatitiesTableToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 145:
                    // The insert toolbar, ids 145 to 162, wires only the text box and program box
                    // buttons, at 151 and 161. The remaining insert buttons get fields only.
                    this.ToolBarInsert = ((WPF.Controls.ToolBar)(target));
                    return;
                case 146:
                    this.ButtonInsertImageFile = ((System.Windows.Controls.Button)(target));
                    return;
                case 147:
                    this.ButtonInsertImageFileToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 148:
                    this.ButtonInsertTextFile = ((System.Windows.Controls.Button)(target));
                    return;
                case 149:
                    this.ButtonInsertTextFileToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 150:
                    // ButtonInsertExcelFile has no tooltip connection after it: the next id, 151,
                    // is already the text box button. This breaks the button-then-tooltip pairing
                    // used elsewhere in the toolbars.
                    this.ButtonInsertExcelFile = ((System.Windows.Controls.Button)(target));
                    return;
                case 151:
                    this.ButtonInsertTextBox = ((System.Windows.Controls.Button)(target));
                    this.ButtonInsertTextBox.Click += new System.Windows.RoutedEventHandler(this.NewTextbox_Click);
                    return;
                case 152:
                    this.ButtonInsertTextBoxToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 153:
                    this.ButtonInsertChartBox = ((System.Windows.Controls.Button)(target));
                    return;
                case 154:
                    this.ButtonInsertChartBoxToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 155:
                    this.ButtonPasteImage = ((System.Windows.Controls.Button)(target));
                    return;
                case 156:
                    this.ButtonPasteImageToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 157:
                    this.ButtonInsertLabel = ((System.Windows.Controls.Button)(target));
                    return;
                case 158:
                    this.ButtonNewLabelToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 159:
                    this.ButtonInsertSlider = ((System.Windows.Controls.Button)(target));
                    return;
                case 160:
                    this.ButtonInsertSliderToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 161:
                    this.ButtonInsertProgramBox = ((System.Windows.Controls.Button)(target));
                    this.ButtonInsertProgramBox.Click += new System.Windows.RoutedEventHandler(this.NewProEditbox_Click);
                    return;
                case 162:
                    this.ButtonInsertProgramBoxToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 163:
                    // The action toolbar's Clear All, Reset, Halt and Enter buttons, ids 164 to
                    // 171, are stored without handlers.
                    this.ToolBarAction = ((WPF.Controls.ToolBar)(target));
                    return;
                case 164:
                    this.ButtonClearAll = ((System.Windows.Controls.Button)(target));
                    return;
                case 165:
                    this.ButtonClearAllToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 166:
                    this.ButtonReset = ((System.Windows.Controls.Button)(target));
                    return;
                case 167:
                    this.ButtonResetToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 168:
                    this.ButtonHalt = ((System.Windows.Controls.Button)(target));
                    return;
                case 169:
                    this.ButtonHaltToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 170:
                    this.ButtonEnter = ((System.Windows.Controls.Button)(target));
                    return;
                case 171:
                    this.ButtonEnterToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 172:
                    this.ToolBarFonts = ((WPF.Controls.ToolBar)(target));
                    return;
                case 173:
                    this.ComboMathFontName = ((System.Windows.Controls.ComboBox)(target));
                    // The font name and font size combos subscribe SelectionChanged. WPF raises
                    // this event for selection changes made from code as well as by the user, so
                    // setting SelectedItem programmatically also runs these handlers.
                    this.ComboMathFontName.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboMathFontName_SelectionChanged);
                    return;
                case 174:
                    this.TooltipMathFontName = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 175:
                    this.ComboMathFontSize = ((System.Windows.Controls.ComboBox)(target));
                    this.ComboMathFontSize.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboMathFontSize_SelectionChanged);
                    return;
                case 176:
                    this.RibbonTooltipMathFontSize = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 177:
                    this.ToolBarInput = ((WPF.Controls.ToolBar)(target));
                    return;
                case 178:
                    this.ButtonSuperScript = ((System.Windows.Controls.RadioButton)(target));
                    // Superscript and subscript are RadioButtons with separate Click handlers.
                    // Clicking one does not invoke the other's handler.
                    this.ButtonSuperScript.Click += new System.Windows.RoutedEventHandler(this.SuperScript_Click);
                    return;
                case 179:
                    this.ButtonSuperScriptToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 180:
                    this.ButtonSubScript = ((System.Windows.Controls.RadioButton)(target));
                    this.ButtonSubScript.Click += new System.Windows.RoutedEventHandler(this.SubScript_Click);
                    return;
                case 181:
                    this.ButtonSubScriptToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 182:
                    this.ButtonDegree = ((System.Windows.Controls.RadioButton)(target));
                    // Degree, radian and gradian, ids 182 to 186, each have their own Click
                    // handler. All three are RadioButtons.
                    this.ButtonDegree.Click += new System.Windows.RoutedEventHandler(this.ButtonDegree_Click);
                    return;
                case 183:
                    this.ButtonDegreeToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 184:
                    this.ButtonRadian = ((System.Windows.Controls.RadioButton)(target));
                    this.ButtonRadian.Click += new System.Windows.RoutedEventHandler(this.ButtonRadian_Click);
                    return;
                case 185:
                    this.ButtonRadianToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 186:
                    this.ButtonGradian = ((System.Windows.Controls.RadioButton)(target));
                    this.ButtonGradian.Click += new System.Windows.RoutedEventHandler(this.ButtonGradian_Click);
                    return;
                case 187:
                    this.ButtonGradianToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 188:
                    this.ToolBarResult = ((WPF.Controls.ToolBar)(target));
                    return;
                case 189:
                    this.ComboMathDigitPlaces = ((System.Windows.Controls.ComboBox)(target));
                    // ComboMathDigitPlaces subscribes SelectionChanged. As with the font combos,
                    // this handler also runs when the selection is changed from code.
                    this.ComboMathDigitPlaces.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboMathDigitPlaces_SelectionChanged);
                    return;
                case 190:
                    this.RibbonTooltipMathDigitPlaces = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 191:
                    // ButtonDisplayMode is a RibbonMenuButton. Its nine entries, ids 192 to 200,
                    // are cast to the project type DisplayModeMenuItem and receive no subscription
                    // here.
                    this.ButtonDisplayMode = ((System.Windows.Controls.Ribbon.RibbonMenuButton)(target));
                    return;
                case 192:
                    this.RibbonMenuItemMathFixedPoint = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 193:
                    this.RibbonMenuItemMathFloatingPoint = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 194:
                    this.RibbonMenuItemMathScienficExponent = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 195:
                    this.RibbonMenuItemMathTechnicalExponent = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 196:
                    this.RibbonMenuItemMathPrefix = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 197:
                    this.RibbonMenuItemMathHexadecimal = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 198:
                    this.RibbonMenuItemMathOctal = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 199:
                    this.RibbonMenuItemMathBinary = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 200:
                    this.RibbonMenuItemMathDateTime = ((AlraVio.DisplayModeMenuItem)(target));
                    return;
                case 201:
                    // Ids 201 to 214, fourteen entries, must be DateTimeMenuItem instances. No
                    // handler is attached to them in this method.
                    this.RibbonMenuItemDisplayDateTime_d = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 202:
                    this.RibbonMenuItemDisplayDateTime_D = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 203:
                    this.RibbonMenuItemDisplayDateTime_f = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 204:
                    this.RibbonMenuItemDisplayDateTime_F = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 205:
                    this.RibbonMenuItemDisplayDateTime_g = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 206:
                    this.RibbonMenuItemDisplayDateTime_G = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 207:
                    this.RibbonMenuItemDisplayDateTime_m = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 208:
                    this.RibbonMenuItemDisplayDateTime_r = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 209:
                    this.RibbonMenuItemDisplayDateTime_s = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 210:
                    this.RibbonMenuItemDisplayDateTime_t = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 211:
                    this.RibbonMenuItemDisplayDateTime_T = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 212:
                    this.RibbonMenuItemDisplayDateTime_u = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 213:
                    this.RibbonMenuItemDisplayDateTime_U = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 214:
                    this.RibbonMenuItemDisplayDateTime_Y = ((AlraVio.DateTimeMenuItem)(target));
                    return;
                case 215:
                    this.RibbonMenuButtonPrefix = ((System.Windows.Controls.Ribbon.RibbonMenuButton)(target));
                    // The prefix menu button subscribes DropDownClosed, which is a plain
                    // EventHandler rather than a routed one. The handler runs each time the prefix
                    // list closes, whether or not an item was clicked.
                    this.RibbonMenuButtonPrefix.DropDownClosed += new System.EventHandler(this.RibbonMenuButtonPrefix_DropDownClosed);
                    return;
                case 216:
                    this.RibbonMenuItemPrefixAuto = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    // All eighteen prefix items, ids 216 to 233, subscribe the same
                    // RibbonMenuItemPrefix_Click. That handler can only tell which item was chosen
                    // from the sender it receives.
                    this.RibbonMenuItemPrefixAuto.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 217:
                    this.RibbonMenuItemPrefixYocto = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixYocto.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 218:
                    this.RibbonMenuItemPrefixZepto = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixZepto.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 219:
                    this.RibbonMenuItemPrefixAtto = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixAtto.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 220:
                    this.RibbonMenuItemPrefixFemto = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixFemto.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 221:
                    this.RibbonMenuItemPrefixPico = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixPico.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 222:
                    this.RibbonMenuItemPrefixNano = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixNano.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 223:
                    this.RibbonMenuItemPrefixMicro = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixMicro.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 224:
                    this.RibbonMenuItemPrefixMilli = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixMilli.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 225:
                    // RibbonMenuItemPrefixNull sits between milli and kilo in the id order. It
                    // shares RibbonMenuItemPrefix_Click with every other prefix item.
                    this.RibbonMenuItemPrefixNull = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixNull.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 226:
                    this.RibbonMenuItemPrefixKilo = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixKilo.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 227:
                    this.RibbonMenuItemPrefixMega = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixMega.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 228:
                    this.RibbonMenuItemPrefixGiga = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixGiga.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 229:
                    this.RibbonMenuItemPrefixTera = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixTera.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 230:
                    this.RibbonMenuItemPrefixPeta = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixPeta.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 231:
                    this.RibbonMenuItemPrefixExa = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixExa.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 232:
                    this.RibbonMenuItemPrefixZetta = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixZetta.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 233:
                    this.RibbonMenuItemPrefixYotta = ((System.Windows.Controls.Ribbon.RibbonMenuItem)(target));
                    this.RibbonMenuItemPrefixYotta.Click += new System.Windows.RoutedEventHandler(this.RibbonMenuItemPrefix_Click);
                    return;
                case 234:
                    // Ids 234 to 239 hold two separators, two TextBlocks and two TextBoxes for the
                    // preferred unit and the result format. None of them receives an event
                    // subscription here.
                    this.SeparatorUnit = ((System.Windows.Controls.Separator)(target));
                    return;
                case 235:
                    this.TextBlockPreferUnit = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 236:
                    this.TextBoxPreferUnit = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 237:
                    this.SeparatorResultFormat = ((System.Windows.Controls.Separator)(target));
                    return;
                case 238:
                    this.TextBlockResultFormat = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 239:
                    this.TextBoxResultFormat = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 240:
                    // ToolBarTools opens the tools group, ids 240 to 252. In this group each wired
                    // button shares its handler with a menu item.
                    this.ToolBarTools = ((WPF.Controls.ToolBar)(target));
                    return;
                case 241:
                    this.ButtonLock = ((System.Windows.Controls.RadioButton)(target));
                    // ButtonLock is a RadioButton that shares PageLock_Click with MenuItemLockPage
                    // at id 66.
                    this.ButtonLock.Click += new System.Windows.RoutedEventHandler(this.PageLock_Click);
                    return;
                case 242:
                    this.ButtonLockPageToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 243:
                    this.ButtonUnlockCells = ((System.Windows.Controls.Button)(target));
                    this.ButtonUnlockCells.Click += new System.Windows.RoutedEventHandler(this.UnlockCells_Click);
                    return;
                case 244:
                    this.ButtonUnlockCellsToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 245:
                    this.ButtonResetUnlockedCells = ((System.Windows.Controls.Button)(target));
                    this.ButtonResetUnlockedCells.Click += new System.Windows.RoutedEventHandler(this.ResetUnlockCells_Click);
                    return;
                case 246:
                    this.ButtonResetUnlockedCellsToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 247:
                    // The remark buttons and their tooltips, ids 247 to 250, are stored without
                    // handlers, matching the remark menu items at ids 69 and 70.
                    this.ButtonRemark = ((System.Windows.Controls.Button)(target));
                    return;
                case 248:
                    this.ButtonRemarkToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 249:
                    this.ButtonRemoveRemark = ((System.Windows.Controls.Button)(target));
                    return;
                case 250:
                    this.ButtonRemoveRemarkToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 251:
                    this.ButtonAutocalc = ((System.Windows.Controls.RadioButton)(target));
                    // ButtonAutocalc is a RadioButton that shares its handler with
                    // MenuItemAutocalc at id 71.
                    this.ButtonAutocalc.Click += new System.Windows.RoutedEventHandler(this.RadioButtonToolsAutocalc_Click);
                    return;
                case 252:
                    this.ButtonAutocalcToolTip = ((System.Windows.Controls.Ribbon.RibbonToolTip)(target));
                    return;
                case 253:
                    // ImagePanel is followed by 48 Image connections, ids 254 to 301. Each one is
                    // only assigned to a field; none of them gets a subscription in this method.
                    this.ImagePanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 254:
                    this.ImageClose = ((System.Windows.Controls.Image)(target));
                    return;
                case 255:
                    this.ImageSendToBack = ((System.Windows.Controls.Image)(target));
                    return;
                case 256:
                    this.ImageSaveAs = ((System.Windows.Controls.Image)(target));
                    return;
                case 257:
                    this.ImageSave = ((System.Windows.Controls.Image)(target));
                    return;
                case 258:
                    this.ImagePrinter16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 259:
                    this.ImageCut = ((System.Windows.Controls.Image)(target));
                    return;
                case 260:
                    this.ImageCopy = ((System.Windows.Controls.Image)(target));
                    return;
                case 261:
                    this.ImageSize = ((System.Windows.Controls.Image)(target));
                    return;
                case 262:
                    this.ImageRatio = ((System.Windows.Controls.Image)(target));
                    return;
                case 263:
                    this.ImageFontSettings = ((System.Windows.Controls.Image)(target));
                    return;
                case 264:
                    this.ImageFontInc = ((System.Windows.Controls.Image)(target));
                    return;
                case 265:
                    this.ImageFontDec = ((System.Windows.Controls.Image)(target));
                    return;
                case 266:
                    this.ImageBold = ((System.Windows.Controls.Image)(target));
                    return;
                case 267:
                    this.ImageItalic = ((System.Windows.Controls.Image)(target));
                    return;
                case 268:
                    this.ImageUnderline = ((System.Windows.Controls.Image)(target));
                    return;
                case 269:
                    this.ImageStrikeThrough = ((System.Windows.Controls.Image)(target));
                    return;
                case 270:
                    this.ImageTextForeground = ((System.Windows.Controls.Image)(target));
                    return;
                case 271:
                    this.ImageTextBackground = ((System.Windows.Controls.Image)(target));
                    return;
                case 272:
                    this.ImageSubScript = ((System.Windows.Controls.Image)(target));
                    return;
                case 273:
                    this.ImageSuperScript = ((System.Windows.Controls.Image)(target));
                    return;
                case 274:
                    this.ImageAlignLeft = ((System.Windows.Controls.Image)(target));
                    return;
                case 275:
                    this.ImageAlignRight = ((System.Windows.Controls.Image)(target));
                    return;
                case 276:
                    this.ImageAlignCenter = ((System.Windows.Controls.Image)(target));
                    return;
                case 277:
                    this.ImageSelectAll = ((System.Windows.Controls.Image)(target));
                    return;
                case 278:
                    this.ImageReference = ((System.Windows.Controls.Image)(target));
                    return;
                case 279:
                    this.ImageReferenceX = ((System.Windows.Controls.Image)(target));
                    return;
                case 280:
                    this.ImageChartType16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 281:
                    this.ImageChartShow3D16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 282:
                    this.ImageChartShowAxis16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 283:
                    this.ImageChartShowLegend16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 284:
                    this.ImageChartShowLabel16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 285:
                    this.ImageChartSetLegend16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 286:
                    this.ImageChartSetAxis16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 287:
                    this.ImageBackground16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 288:
                    this.ImageFrame16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 289:
                    this.ImageHide16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 290:
                    this.ImageGroup32 = ((System.Windows.Controls.Image)(target));
                    return;
                case 291:
                    this.ImageEqual16 = ((System.Windows.Controls.Image)(target));
                    return;
                case 292:
                    this.ImageWordWrap32 = ((System.Windows.Controls.Image)(target));
                    return;
                case 293:
                    this.ImageDonate = ((System.Windows.Controls.Image)(target));
                    return;
                case 294:
                    // The ImageTip images, ids 294 to 301, are held as fields like the other
                    // images and have no events attached here.
                    this.ImageTipMulx = ((System.Windows.Controls.Image)(target));
                    return;
                case 295:
                    this.ImageTipJoin = ((System.Windows.Controls.Image)(target));
                    return;
                case 296:
                    this.ImageTipTrans = ((System.Windows.Controls.Image)(target));
                    return;
                case 297:
                    this.ImageTipTriangle = ((System.Windows.Controls.Image)(target));
                    return;
                case 298:
                    this.ImageTipRectangle = ((System.Windows.Controls.Image)(target));
                    return;
                case 299:
                    this.ImageTipRhombus = ((System.Windows.Controls.Image)(target));
                    return;
                case 300:
                    this.ImageTipRhomboid = ((System.Windows.Controls.Image)(target));
                    return;
                case 301:
                    this.ImageTipCircle = ((System.Windows.Controls.Image)(target));
                    return;
                case 302:
                    // The status bar and its TextBlock, ids 302 and 303, are the last connections.
                    // StatusTextBlock gives code direct access to the status text.
                    this.StatusBar = ((System.Windows.Controls.Primitives.StatusBar)(target));
                    return;
                case 303:
                    this.StatusTextBlock = ((System.Windows.Controls.TextBlock)(target));
                    return;
            }
            // Every case above returns, so this line runs only for an id that matches no case.
            // Example: Connect(0, x) or Connect(304, x) stores nothing and sets _contentLoaded to
            // true.
            this._contentLoaded = true;
        }

       
        
        #endregion
    }
}
