/*
 * Provides a window for browsing and editing the format entries held by FormatList. Loading lists
 * each group, clicking a group fills the item list, and edits made in the rows' text boxes, check
 * boxes and ribbon menus are written straight back to the matching FormatNode. Groups and items
 * are linked by integer keys kept in control Tags: the group's position is shifted into the upper
 * 16 bits and the item's own index is OR-ed into the lower bits, and FormatList.FindGroupIndex and
 * FindItemIndex resolve such a key back to its node. The row objects (ItemData, GroupData) raise
 * no change notifications, so handlers that alter a row then call Items.Refresh or rebuild the
 * lists. Move, copy and delete change FormatList and then re-run group loading and item view
 * building, so that counts and keys are reassigned.
 */
namespace AlraVio {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Input;
    using System.Windows.Media;
    using AlraVio;

    public partial class QuantitiesTable : System.Windows.Window {
        /// <summary>
        /// The owning main window; QuantitiesTable_Closing dereferences it, so it must be set
        /// before the window is closed.
        /// </summary>
        public MainWindow mainWindow = null;
        /// <summary>
        /// Records that Escape was held during the previous key event in a description box, so the
        /// next key event can set FormatList.DoChangeChar to true; see
        /// ItemDescription_PreviewKeyDown.
        /// </summary>
        private bool IsEscape = false;
        /// <summary>
        /// Holds the item list's selected row index, as stored by MenuItem_Click.
        /// </summary>
        private int test;

        /// <summary>
        /// These brushes are static, so they are shared by every QuantitiesTable instance; all
        /// three start as white.
        /// </summary>
        public static System.Windows.Media.Brush menuItemColor = System.Windows.Media.Brushes.White;
        public static System.Windows.Media.Brush menuSeparatorColor = System.Windows.Media.Brushes.White;
        public static System.Windows.Media.Brush menuSperatorBGColor = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Row model for one format entry in the item list. Each date/time sub mode and each prefix
        /// has its own boolean, so a row template can bind to a single flag. The write-only setters
        /// only raise a flag and never lower the others, so callers clear the flags first. No
        /// change notifications are raised, so the list must be refreshed after edits.
        /// </summary>
        public class ItemData {
            public string ItemSymbol { get; set; }
            public string ItemDescription { get; set; }
            public string ItemFormat { get; set; }
            public bool   ItemEnabled { get; set; }
            public string ButtonDisplayMode { get; set; }
            public FontWeight SymbolFontStyle { get; set; }
            public string ItemPlaces { get; set; }
            public string ItemUnit { get; set; }
            public int ItemIndex { get; set; }
            public bool SetShortDate { get; set; } = false;
            public bool SetLongDate { get; set; } = false;
            public bool SetShortDateTime { get; set; } = false;
            public bool SetLongDateTime { get; set; } = false;
            public bool SetGenShortDateTime { get; set; } = false;
            public bool SetGenLongDateTime { get; set; } = false;
            public bool SetMonthDay { get; set; } = false;
            public bool SetRCF1123 { get; set; } = false;
            public bool SetSortDateTime { get; set; } = false;
            public bool SetShortTime { get; set; } = false;
            public bool SetLongTime { get; set; } = false;
            public bool SetYearMonth { get; set; } = false;
            public bool SetUniFullDateTime { get; set; } = false;
            public bool SetUniSortDateTime { get; set; } = false;

            /// <summary>
            /// Caption built by GetPrefixLabel, for example "Prefix m..k".
            /// </summary>
            public string SetPrefixLabel { get; set; }
            public bool SetPrefixAutomatic { get; set; } = false;
            public bool SetPrefixYocto { get; set; } = false;
            public bool SetPrefixZepto { get; set; } = false;
            public bool SetPrefixAtto { get; set; } = false;
            public bool SetPrefixFemto { get; set; } = false;
            public bool SetPrefixPico { get; set; } = false;
            public bool SetPrefixNano { get; set; } = false;
            public bool SetPrefixMicro { get; set; } = false;
            public bool SetPrefixMilli { get; set; } = false;
            public bool SetPrefixNull { get; set; } = false;
            public bool SetPrefixKilo { get; set; } = false;
            public bool SetPrefixMega { get; set; } = false;
            public bool SetPrefixGiga { get; set; } = false;
            public bool SetPrefixTera { get; set; } = false;
            public bool SetPrefixPeta { get; set; } = false;
            public bool SetPrefixExa { get; set; } = false;
            public bool SetPrefixZetta { get; set; } = false;
            public bool SetPrefixYotta { get; set; } = false;

            /// <summary>
            /// Both SetPrefixStart and SetPrefixEnd only raise the flag for the given prefix
            /// through SetPrefix. A range therefore marks its two end flags, while the flags
            /// between them stay false.
            /// </summary>
            public Prefix SetPrefixStart {
                set { SetPrefix(value); }
            }
            public Prefix SetPrefixEnd {
                set { SetPrefix(value); }
            }
            /// <summary>
            /// Raises the one flag for check and leaves every other flag unchanged; Nil and any
            /// value not listed change nothing.
            /// </summary>
            public void SetPrefix(Prefix check) {
                switch (check) {
                    case Prefix.AutoPrefix: SetPrefixAutomatic = true; break;
                    case Prefix.Yocto:      SetPrefixYocto = true; break;
                    case Prefix.Zepto:      SetPrefixZepto = true; break;
                    case Prefix.Atto:       SetPrefixAtto = true; break;
                    case Prefix.Femto:      SetPrefixFemto = true; break;
                    case Prefix.Pico:       SetPrefixPico = true; break;
                    case Prefix.Nano:       SetPrefixNano = true; break;
                    case Prefix.Micro:      SetPrefixMicro = true; break;
                    case Prefix.Milli:      SetPrefixMilli = true; break;
                    case Prefix.Null:       SetPrefixNull = true; break;
                    case Prefix.Kilo:       SetPrefixKilo = true; break;
                    case Prefix.Mega:       SetPrefixMega = true; break;
                    case Prefix.Giga:       SetPrefixGiga = true; break;
                    case Prefix.Tera:       SetPrefixTera = true; break;
                    case Prefix.Peta:       SetPrefixPeta = true; break;
                    case Prefix.Exa:        SetPrefixExa = true; break;
                    case Prefix.Zetta:      SetPrefixZetta = true; break;
                    case Prefix.Yotta:      SetPrefixYotta = true; break;
                }
            }
            /// <summary>
            /// Lowers all eighteen prefix flags, so that a new start or end does not add to the
            /// marks of an earlier selection.
            /// </summary>
            public void ClearPrefix() {
                SetPrefixAutomatic = SetPrefixYocto = SetPrefixZepto = SetPrefixAtto = false;
                SetPrefixFemto = SetPrefixPico = SetPrefixNano = SetPrefixMicro  = false;
                SetPrefixMilli = SetPrefixNull = SetPrefixKilo = SetPrefixMega   = false;
                SetPrefixGiga = SetPrefixTera  = SetPrefixPeta = SetPrefixExa    = false;
                SetPrefixZetta = SetPrefixYotta = false;
            }

            /// <summary>
            /// Raises only the flag of the given sub mode; any value not listed sets nothing.
            /// ClearSubMode must run first when an existing sub mode is being replaced.
            /// </summary>
            public DisplaySubMode SetSubMode {
                set {
                    switch(value) {
                        case DisplaySubMode.ShortDate: SetShortDate = true; break;
                        case DisplaySubMode.LongDate: SetLongDate = true; break;
                        case DisplaySubMode.ShortDateTime: SetShortDateTime = true; break;
                        case DisplaySubMode.LongDateTime: SetLongDateTime = true; break;
                        case DisplaySubMode.GeneralShortDateTime: SetGenShortDateTime = true; break;
                        case DisplaySubMode.GeneralLongDateTime: SetGenLongDateTime = true; break;
                        case DisplaySubMode.MonthDay: SetMonthDay = true; break;
                        case DisplaySubMode.RCF1123: SetRCF1123 = true; break;
                        case DisplaySubMode.SortDateTime: SetSortDateTime = true; break;
                        case DisplaySubMode.ShortTime: SetShortTime = true; break;
                        case DisplaySubMode.LongTime: SetLongTime = true; break;
                        case DisplaySubMode.YearMonth: SetYearMonth = true; break;
                        case DisplaySubMode.UniversalFullDateTime: SetUniFullDateTime = true; break;
                        case DisplaySubMode.UniversalSortDateTime: SetUniSortDateTime = true; break;
                    }
                }
            }
            /// <summary>
            /// Lowers all fourteen sub mode flags.
            /// </summary>
            public void ClearSubMode() {
                SetShortDate = SetLongDate = SetShortDateTime = SetLongDateTime = false;
                SetGenShortDateTime = SetGenLongDateTime = SetMonthDay = SetRCF1123 = false;
                SetSortDateTime = SetShortTime = SetLongTime = SetYearMonth = SetUniFullDateTime = SetUniSortDateTime = false;
            }
        }

        /// <summary>
        /// Row model for the group list. ItemCount is preformatted text, such as "(5)" for five
        /// items. GroupIndex is the group's position shifted left by 16, which is the same value
        /// QuantitiesTable_Loaded writes to the group node's index.
        /// </summary>
        public class GroupData {
            public string ItemCount { get; set; }
            public string GroupName { get; set; }
            public bool GroupEnabled { get; set; }
            public int GroupIndex { get; set; }
        }



        /// <summary>
        /// Wires the window events: Loaded fills the group list, SizeChanged keeps the group column
        /// proportional, and Closing hands focus back to the main window.
        /// </summary>
        public QuantitiesTable() {
            InitializeComponent();
            this.Closing += (o, e) => QuantitiesTable_Closing(o, e);
            this.Loaded += new RoutedEventHandler(QuantitiesTable_Loaded);
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(QuantitiesTable_SizeChanged);

        }

        /// <summary>
        /// Keeps the group column at a quarter of the window width; for example, an 800-wide window
        /// gives a 200-wide column.
        /// </summary>
        void QuantitiesTable_SizeChanged(object sender, SizeChangedEventArgs e) {
            this.GroupColumn.Width = new GridLength(this.Width / 4);
        }

        /// <summary>
        /// Builds one GroupData per FormatList group and stamps each group node with its key. It is
        /// also re-run after move, copy and delete. It does not read sender or e, which is why
        /// those callers pass null.
        /// </summary>
        private void QuantitiesTable_Loaded(object sender, RoutedEventArgs e) {
            List<FormatNode> fl = FormatList.GetGroupList();
            List<GroupData> gd = new List<GroupData>();
            List<string> il;

            // Group keys come from list position: the fourth group (i = 3) gets 3 << 16 = 0x30000
            // = 196608, which leaves the low 16 bits free for item indexes.
            for(int i = 0; i < fl.Count; i++) {
                // The item count comes from the group's item name list; "(" + Count + ")" gives,
                // for example, "(5)".
                il = FormatList.GetItemsNameList(fl[i].nodeName);
                gd.Add(
                        new GroupData() { ItemCount = "("+il.Count+")" , 
                                          GroupName = fl[i].nodeName, 
                                          GroupIndex = i << 16,
                                          GroupEnabled = fl[i].Enabled
                        }
                      );
                // Writes the same key onto the group node, so FindGroupIndex can find the node by
                // the key the group row holds.
                fl[i].index = i << 16;
            }

            this.GroupList.ItemsSource = gd;
        }

        /// <summary>
        /// A click on a group name opens that group's items. The TextBlock's Tag holds the group
        /// key and its Text holds the group name, which CreateItemView uses to fetch the items.
        /// Clicks from any other element type are ignored.
        /// </summary>
        void GroupList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if(sender is TextBlock) {
                var source = sender as TextBlock;
                int groupIndex = (int)((sender as TextBlock).Tag);
                CreateItemView(groupIndex, source.Text);
            }
        }

        /// <summary>
        /// Fills the item list with one ItemData per item of the named group. Each row's ItemIndex
        /// is the key that the edit handlers compare against a control's Tag and pass to
        /// FindItemIndex.
        /// </summary>
        private void CreateItemView(int groupIndex, string name) {
            // Keeps only bits 16 to 30, so callers can pass either a group key or an item key:
            // item key 0x30005 becomes group key 0x30000.
            groupIndex &= 0x7fff0000;

            // ItemsSource is cleared before Items.Clear because WPF does not allow Items to be
            // modified while an ItemsSource is set.
            this.ItemList.ItemsSource = null;
            this.ItemList.Items.Clear();

            int ind;
            FontWeight fw;
            List<FormatNode> fl = FormatList.GetItemsList(name);
            ObservableCollection<ItemData> items = new ObservableCollection<ItemData>();

            for (int i = 0; i < fl.Count; ) {
                // Row key = group bits OR item index; for example, 0x30000 | 5 = 0x30005.
                ind = groupIndex | fl[i].index;
                // A node name whose first character has code 27 gets a semi-bold symbol. The name
                // is read at position 0, so it must be non-empty.
                if(fl[i].nodeName[0] == 27) {
                    fw = System.Windows.FontWeights.SemiBold;
                }
                else {
                    fw = System.Windows.FontWeights.Normal;
                }
                // The sub mode and prefix setters only raise flags on this fresh ItemData, so no
                // clearing is needed here. The label is taken from the node's whole prefix range.
                items.Add(
                           new ItemData() {
                               ItemSymbol          =       Tools.AsciiToUnicode(fl[i].nodeName),
                               ItemDescription     =       fl[i].text,
                               ItemFormat          =       fl[i].format,
                               ItemEnabled         =       fl[i].Enabled,
                               ButtonDisplayMode   =       MainWindow.GetResultButtonText(fl[i].mode),
                               SetSubMode          =       fl[i].subMode,
                               ItemPlaces          =       fl[i].places.ToString(),
                               ItemUnit            =       fl[i].unitName,
                               SymbolFontStyle     =       fw,
                               SetPrefixLabel      =       GetPrefixLabel(fl[i]),
                               SetPrefixStart      =       fl[i].prefixStart,
                               SetPrefixEnd        =       fl[i].prefixEnd,
                               ItemIndex           =       ind
                            }
                            );
                i++; 
            }
            ItemList.ItemsSource = items;
        }

        /// <summary>
        /// Returns focus to the main window when it can take focus, then tells it this table has
        /// closed; the close is never cancelled here.
        /// </summary>
        private void QuantitiesTable_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if(mainWindow.Focusable) {
                mainWindow.Focus();
            }
            mainWindow.ClosedQuantitiesTable();
        }

        private void InitSize() {

        }

        /// <summary>
        /// Positions the window. x = 0 selects screen centering. Any other value is clamped, using
        /// the WinForms Screen class, so the right and bottom edges stay inside the primary
        /// screen's working area. Example: working width 1920, window width 600, x = 1500 gives x =
        /// 1320. Only Left is afterwards floored at 0.
        /// </summary>
        public void SetLocation(int x, int y) {
            if(x == 0) {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else {
                x = (int)Math.Min(x, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width);
                y = (int)Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height);
            }

            this.Left = (int)Math.Max(0, x);
            this.Top = y;
        }


        /// <summary>
        /// Group check box: its Tag carries a group key, and the matching group node is enabled; an
        /// unknown key is ignored.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
            int key = (int)((sender as CheckBox).Tag);
            FormatNode fn = FormatList.FindGroupIndex(key);
            if(fn != null) {
                fn.Enabled = true;
            }
        }

        /// <summary>
        /// Counterpart of CheckBox_Checked: it disables the group node found by the Tag key.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e) {
            int key = (int)((sender as CheckBox).Tag);
            FormatNode fn = FormatList.FindGroupIndex(key);
            if(fn != null) {
                fn.Enabled = false;
            }
        }

        /// <summary>
        /// Item check box: the Tag carries a row key (group bits OR item index), which
        /// FindItemIndex resolves to the item node; unknown keys are ignored.
        /// </summary>
        private void CheckBoxItemEnabled_Checked(object sender, RoutedEventArgs e) {
            int key = (int)((sender as CheckBox).Tag);
            FormatNode fn = FormatList.FindItemIndex(key);
            if(fn != null) {
                fn.Enabled = true;
            }
        }

        /// <summary>
        /// Clears Enabled on the item node, mirroring CheckBoxItemEnabled_Checked.
        /// </summary>
        private void CheckBoxItemEnabled_Unchecked(object sender, RoutedEventArgs e) {
            int key = (int)((sender as CheckBox).Tag);
            FormatNode fn = FormatList.FindItemIndex(key);
            if(fn != null) {
                fn.Enabled = false;
            }
        }

        /// <summary>
        /// Gives the clicked text box the editing look (white background, 1-pixel border) without
        /// changing IsReadOnly; ResetTextBox restores the flat look.
        /// </summary>
        void ItemDescription_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            (sender as TextBox).Background = Brushes.White;
            (sender as TextBox).BorderThickness = new Thickness(1);
        }

        /// <summary>
        /// Stores the item list's selected row index, which is -1 when no row is selected.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            ListView lv = ItemList;
            test = lv.SelectedIndex;
        }

        /// <summary>
        /// Rename from a context menu: the menu's PlacementTarget is the control the menu was
        /// opened on, and it is handed over as if it had been double-clicked. The event args are
        /// passed as null, and ItemTextBox_MouseDoubleClick does not read them.
        /// </summary>
        private void MenuItemRename_Click(object sender, RoutedEventArgs e) {
            var menu = (sender as System.Windows.Controls.MenuItem)?.Parent as ContextMenu;
            ItemTextBox_MouseDoubleClick(menu != null ? menu.PlacementTarget : sender, null);
        }

        /// <summary>
        /// Puts a row text box into edit mode: writable, white and bordered. The description, unit
        /// and places handlers commit the value on LostFocus or Return and then call ResetTextBox
        /// to lock the box again.
        /// </summary>
        void ItemTextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            TextBox tb = sender as TextBox;
            tb.IsReadOnly = false;
            tb.Background = Brushes.White;
            tb.BorderThickness = new Thickness(1);

        }
        /// <summary>
        /// Every change in a format box is handed to FormatList.TextBoxEscHandler together with the
        /// box itself.
        /// </summary>
        void ItemFormat_TextChanged(object sender, TextChangedEventArgs e) {
            FormatList.TextBoxEscHandler(sender);
        }

        /// <summary>
        /// Commits an edited description or format box. The box is locked first, then its Text is
        /// written to the node found by its Tag key. The box's Name chooses the field:
        /// "ItemDescription" sets text and "ItemFormat" sets format, and any other name only locks
        /// the box. A sender that is not a TextBox does nothing.
        /// </summary>
        private void ChangeDescription(object sender) {
            var src = sender as TextBox;
            if(src != null) {
                ResetTextBox(sender as TextBox);
                int key = (int)(src.Tag);
                FormatNode fn = FormatList.FindItemIndex(key);

                if(fn != null) {
                    switch(src.Name) {
                        case "ItemDescription": fn.text = src.Text; break;
                        case "ItemFormat": fn.format = src.Text; break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the box commits the edit, just as Return does in ItemDescription_PreviewKeyDown.
        /// </summary>
        void ItemDescription_LostFocus(object sender, RoutedEventArgs e) {
            ChangeDescription(sender);
        }

        /// <summary>
        /// Commits a unit box to the node's unitName in the same way. Any exception, such as from a
        /// Tag that is not an int, is swallowed and the node keeps its old unit.
        /// </summary>
        void ChangeUnit(object sender) {
            try {
                ResetTextBox(sender as TextBox);
                int key = (int)((sender as TextBox).Tag);
                FormatNode fn = FormatList.FindItemIndex(key);
                if(fn != null) {
                    string s = (sender as TextBox).Text;
                    fn.unitName = s;
                }
            }
            catch(Exception) {

            }
        }

        void ItemUnit_LostFocus(object sender, RoutedEventArgs e) {
            ChangeUnit(sender);
        }

        /// <summary>
        /// Return commits the unit at once; the later focus loss commits the same text again
        /// through ItemUnit_LostFocus.
        /// </summary>
        void ItemUnit_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if(e.Key == Key.Return) {
                ChangeUnit(sender);
            }
        }

        /// <summary>
        /// Return commits the edit. FormatList.DoChangeChar is then set to false for every key,
        /// except the key that follows one pressed while Escape was down, for which it is set to
        /// true. Example: Escape gives false, then a following 'a' gives true.
        /// </summary>
        void ItemDescription_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if(e.Key == Key.Return) {
                ChangeDescription(sender);
            }
            FormatList.DoChangeChar = false;
            if(IsEscape) {
                IsEscape = false;
                FormatList.DoChangeChar = true;
            }

            // Checked after the flag update, so the current key sets IsEscape for the key that
            // comes next.
            if(System.Windows.Input.Keyboard.IsKeyDown(Key.Escape)) {
                IsEscape = true;
            }
        }

        /// <summary>
        /// Sets the numeric display mode chosen from the ribbon. The menu item's Name picks the
        /// DisplayMode, its Tag holds the row key, and an unlisted name leaves the mode as it was.
        /// The matching row's button text is then rebuilt with MainWindow.GetResultButtonText.
        /// Refresh is needed because ItemData raises no change notifications.
        /// </summary>
        void RibbonMenuItemResultMode_Click(object sender, RoutedEventArgs e) {
            int key = (int)((sender as RibbonMenuItem).Tag);
            FormatNode fnitem = FormatList.FindItemIndex(key);
            FormatNode fngroup = FormatList.FindGroupIndex(key);

            switch((sender as RibbonMenuItem).Name) {
                case "RibbonMenuItemMathFixedPoint":        fnitem.mode = DisplayMode.Fix; break;
                case "RibbonMenuItemMathFloatingPoint":     fnitem.mode = DisplayMode.Float; break;
                case "RibbonMenuItemMathPrefix":            fnitem.mode = DisplayMode.Prefix; break;
                case "RibbonMenuItemMathScienficExponent":  fnitem.mode = DisplayMode.ExponentScien; break;
                case "RibbonMenuItemMathTechnicalExponent": fnitem.mode = DisplayMode.ExponentTech; break;
                case "RibbonMenuItemMathHexadecimal":       fnitem.mode = DisplayMode.Hex; break;
                case "RibbonMenuItemMathOctal":             fnitem.mode = DisplayMode.Octal; break;
                case "RibbonMenuItemMathBinary":            fnitem.mode = DisplayMode.Bin; break;
            }
            // Only the first row whose ItemIndex equals the key is updated.
            foreach(ItemData itemData in ItemList.Items) {
                if(itemData.ItemIndex == key) {
                    itemData.ButtonDisplayMode = MainWindow.GetResultButtonText(fnitem.mode);
                    break;
                }
            }
            this.ItemList.Items.Refresh();
        }

        /// <summary>
        /// Switches the item to DateTime mode with the sub mode named by the menu item's suffix.
        /// The suffix matches the .NET standard date/time format letter: _d gives ShortDate, _r
        /// gives RCF1123 and _U gives UniversalFullDateTime.
        /// </summary>
        void RibbonMenuItemDisplayMode_Click(object sender, RoutedEventArgs e) {
            int key = (int)((sender as RibbonMenuItem).Tag);
            FormatNode fnitem = FormatList.FindItemIndex(key);
            FormatNode fngroup = FormatList.FindGroupIndex(key);

            switch((sender as RibbonMenuItem).Name) {
                case "RibbonMenuItemDisplayDateTime_d":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.ShortDate;
                     break;
                case "RibbonMenuItemDisplayDateTime_D":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.LongDate;
                     break;
                case "RibbonMenuItemDisplayDateTime_f":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.ShortDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_F":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.LongDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_g":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.GeneralShortDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_G":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.GeneralLongDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_m":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.MonthDay;
                     break;
                case "RibbonMenuItemDisplayDateTime_r":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.RCF1123;
                     break;
                case "RibbonMenuItemDisplayDateTime_s":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.SortDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_t":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.ShortTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_T":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.LongTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_Y":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.YearMonth;
                     break;
                case "RibbonMenuItemDisplayDateTime_u":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.UniversalSortDateTime;
                     break;
                case "RibbonMenuItemDisplayDateTime_U":
                     fnitem.mode = DisplayMode.DateTime;
                     fnitem.subMode = DisplaySubMode.UniversalFullDateTime;
                     break;
            }
            // The row's old sub mode flag is lowered with ClearSubMode before the new one is
            // raised, because SetSubMode never lowers flags. The button text here is the mode's
            // enum name.
            foreach(ItemData itemData in ItemList.Items) {
                if(itemData.ItemIndex == key) {
                    itemData.ClearSubMode();
                    itemData.ButtonDisplayMode = fnitem.mode.ToString();
                    itemData.SetSubMode = fnitem.subMode;
                    break;
                }
            }
            this.ItemList.Items.Refresh();
        }

        /// <summary>
        /// Commits a decimal places box. Convert.ToInt16 rejects non-numeric or empty text and
        /// values outside -32768..32767, such as "abc" or "40000". The catch then puts the node's
        /// current places back into the box, so the shown value matches the stored one.
        /// </summary>
        private void ChangePlaces(object sender) {
            FormatNode fn;
            try {
                ResetTextBox(sender as TextBox);
                fn = FormatList.FindItemIndex((int)((sender as TextBox).Tag));
                if(fn != null) {
                    int newPlace = Convert.ToInt16((sender as TextBox).Text);
                    fn.places = newPlace;
                }
            }
            catch(Exception) {
                fn = FormatList.FindItemIndex((int)((sender as TextBox).Tag));
                if(fn != null) {
                    (sender as TextBox).Text = fn.places.ToString();
                }
            }
        }

        void ItemPlaces_LostFocus(object sender, RoutedEventArgs e) {
            ChangePlaces(sender);
        }
        /// <summary>
        /// Return commits the places value at once, as focus loss does.
        /// </summary>
        void ItemPlaces_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if(e.Key == Key.Return) {
                ChangePlaces(sender);
            }
        }

        /// <summary>
        /// Returns a text box to its locked, flat look (read-only, transparent, no border); it is
        /// the counterpart of ItemTextBox_MouseDoubleClick.
        /// </summary>
        void ResetTextBox(TextBox tb) {
            tb.IsReadOnly = true;
            tb.Background = Brushes.Transparent;
            tb.BorderThickness = new Thickness(0);
        }

        /// <summary>
        /// Sets the unit prefix from the ribbon. A plain click stores a single prefix with
        /// prefixEnd = Nil. Holding Left Ctrl builds a range from prefixStart and the clicked
        /// prefix, ordered by the Prefix enum's values. In both cases the row's flags are cleared
        /// and raised again and its label is rebuilt before Refresh.
        /// </summary>
        void MenuItemPrefix_Click(object sender, RoutedEventArgs e) {
            int key = (int)((sender as RibbonMenuItem).Tag);
            FormatNode fnitem = FormatList.FindItemIndex(key);
            FormatNode fngroup = FormatList.FindGroupIndex(key);

            string m = (sender as RibbonMenuItem).Name;
            Prefix prefix = GetPrefixType(m);
            // Plain click: any range is replaced by just the clicked prefix, so the row gets only
            // its start flag.
            if(System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) == false) {
                fnitem.prefixStart = prefix;
                fnitem.prefixEnd = Prefix.Nil;

                foreach(ItemData itemData in ItemList.Items) {
                    if(itemData.ItemIndex == key) {
                        itemData.ClearPrefix();
                        itemData.SetPrefixStart = fnitem.prefixStart;
                        itemData.SetPrefixLabel = GetPrefixLabel(fnitem);
                        break;
                    }
                }
                this.ItemList.Items.Refresh();

                return;
            }

            // Ctrl-click cases, compared by underlying enum value. A start of 0 or AutoPrefix
            // begins a new single prefix. A larger clicked value becomes the end, replacing any
            // earlier end. A smaller one becomes the start and the old start becomes the end, so
            // start Kilo with end Mega, clicked below Kilo, gives clicked..Kilo and drops Mega.
            // The same value returns without a refresh.
            if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl)) {
                if ((fnitem.prefixStart == 0) || 
                    (fnitem.prefixStart == Prefix.AutoPrefix)) {
                    fnitem.prefixStart = prefix;
                    fnitem.prefixEnd = Prefix.Nil;
                }
                else if( fnitem.prefixStart < prefix) {
                    fnitem.prefixEnd = prefix;
                }
                else if (fnitem.prefixStart > prefix) {
                    fnitem.prefixEnd = fnitem.prefixStart;
                    fnitem.prefixStart = prefix;
                }
                else {
                    return;
                }
                foreach(ItemData itemData in ItemList.Items) {
                    if(itemData.ItemIndex == key) {
                        itemData.ClearPrefix();
                        itemData.SetPrefixStart = fnitem.prefixStart;
                        // The end flag is raised only for a nonzero end, so a single prefix marks
                        // just one flag.
                        if(fnitem.prefixEnd != 0) {
                            itemData.SetPrefixEnd = fnitem.prefixEnd;
                        }
                        itemData.SetPrefixLabel = GetPrefixLabel(fnitem);

                        break;
                    }
                }
                this.ItemList.Items.Refresh();
            }
        }

        /// <summary>
        /// Builds the prefix caption from the node's range: "Prefix " plus the start symbol,
        /// followed by ".." and the end symbol when an end is set. Example: start Milli and end
        /// Kilo give "Prefix m..k". A null node or an unlisted start gives "Prefix auto", and an
        /// unlisted end such as Nil appends nothing.
        /// </summary>
        public static string GetPrefixLabel(FormatNode fn) {
            String s = "Prefix auto";

            if(fn != null) {
                switch (fn.prefixStart) {
                    case Prefix.Atto:       s = "Prefix a"; break;
                    case Prefix.AutoPrefix: s = "Prefix auto"; break;
                    case Prefix.Exa:        s = "Prefix E"; break;
                    case Prefix.Femto:      s = "Prefix f"; break;
                    case Prefix.Giga:       s = "Prefix G"; break;
                    case Prefix.Kilo:       s = "Prefix k"; break;
                    case Prefix.Mega:       s = "Prefix M"; break;
                    case Prefix.Micro:      s = "Prefix µ"; break;
                    case Prefix.Milli:      s = "Prefix m"; break;
                    case Prefix.Nano:       s = "Prefix n"; break;
                    case Prefix.Null:       s = "Prefix 0"; break;
                    case Prefix.Peta:       s = "Prefix P"; break;
                    case Prefix.Pico:       s = "Prefix p"; break;
                    case Prefix.Tera:       s = "Prefix T"; break;
                    case Prefix.Yocto:      s = "Prefix y"; break;
                    case Prefix.Yotta:      s = "Prefix Y"; break;
                    case Prefix.Zepto:      s = "Prefix z"; break;
                    case Prefix.Zetta:      s = "Prefix Z"; break;
                }
                switch (fn.prefixEnd) {
                    case Prefix.Atto: s += "..a"; break;
                    case Prefix.Exa: s += "..E"; break;
                    case Prefix.Femto: s += "..f"; break;
                    case Prefix.Giga: s += "..G"; break;
                    case Prefix.Kilo: s += "..k"; break;
                    case Prefix.Mega: s += "..M"; break;
                    case Prefix.Micro: s += "..µ"; break;
                    case Prefix.Milli: s += "..m"; break;
                    case Prefix.Nano: s += "..n"; break;
                    case Prefix.Null: s += "..0"; break;
                    case Prefix.Peta: s += "..P"; break;
                    case Prefix.Pico: s += "..p"; break;
                    case Prefix.Tera: s += "..T"; break;
                    case Prefix.Yocto: s += "..y"; break;
                    case Prefix.Yotta: s += "..Y"; break;
                    case Prefix.Zepto: s += "..z"; break;
                    case Prefix.Zetta: s += "..Z"; break;
                }
            }
            return s;
        }

        /// <summary>
        /// Maps a ribbon prefix menu item's Name to its Prefix; any other name yields Nil.
        /// </summary>
        public Prefix GetPrefixType(string s) {
            switch (s) {
                case "RibbonMenuItemPrefixNull":    return Prefix.Null;
                case "RibbonMenuItemPrefixAuto":    return Prefix.AutoPrefix;
                case "RibbonMenuItemPrefixKilo":    return Prefix.Kilo;
                case "RibbonMenuItemPrefixMega":    return Prefix.Mega;
                case "RibbonMenuItemPrefixGiga":    return Prefix.Giga;
                case "RibbonMenuItemPrefixTera":    return Prefix.Tera;
                case "RibbonMenuItemPrefixPeta":    return Prefix.Peta;
                case "RibbonMenuItemPrefixExa":     return Prefix.Exa;
                case "RibbonMenuItemPrefixZetta":   return Prefix.Zetta;
                case "RibbonMenuItemPrefixYotta":   return Prefix.Yotta;
                case "RibbonMenuItemPrefixMilli":   return Prefix.Milli;
                case "RibbonMenuItemPrefixMicro":   return Prefix.Micro;
                case "RibbonMenuItemPrefixNano":    return Prefix.Nano;
                case "RibbonMenuItemPrefixPico":    return Prefix.Pico;
                case "RibbonMenuItemPrefixFemto":   return Prefix.Femto;
                case "RibbonMenuItemPrefixAtto":    return Prefix.Atto;
                case "RibbonMenuItemPrefixZepto":   return Prefix.Zepto;
                case "RibbonMenuItemPrefixYocto":   return Prefix.Yocto;
                default:                            return Prefix.Nil;
            }

        }

        /// <summary>
        /// Adds a copy of the keyed item, with all its settings, to the "Custom" group through
        /// FormatList.AddFormat. It returns the source node, whose groupName still names the group
        /// it came from.
        /// </summary>
        private FormatNode CopyToCustom(object sender) {
            int key = (int)((sender as System.Windows.Controls.MenuItem).Tag);
            FormatNode fn = FormatList.FindItemIndex(key);

            FormatList.AddFormat("Custom", fn.nodeName, fn.text, fn.Enabled, fn.mode, fn.subMode, fn.places, fn.unitName, fn.format, fn.prefixStart, fn.prefixEnd);

            return fn;
        }

        /// <summary>
        /// Move: copy to Custom, then remove the source node. The group list is rebuilt, which
        /// reassigns counts and keys, and the source group's item view is redrawn. The menu item's
        /// Tag is an item key, which CreateItemView masks down to its group bits.
        /// </summary>
        private void MenuItemMove_Click(object sender, RoutedEventArgs e) {
            FormatNode fn = CopyToCustom(sender);
            if(fn != null) {
                FormatList.RemoveNode(fn.groupName, fn.nodeName);
            }

            this.GroupList.ItemsSource = null;
            QuantitiesTable_Loaded(null, null);
            CreateItemView((int)((sender as System.Windows.Controls.MenuItem).Tag), fn.groupName);

        }

        /// <summary>
        /// Copy leaves the source in place. Only the group list is rebuilt, so the Custom group's
        /// count is shown anew; the item view stays as it is.
        /// </summary>
        private void MenuItemCopy_Click(object sender, RoutedEventArgs e) {
            FormatNode fn = CopyToCustom(sender);

            this.GroupList.ItemsSource = null;
            QuantitiesTable_Loaded(null, null);

        }

        /// <summary>
        /// Deletes the keyed item from its group; an unknown key does nothing. The group name is
        /// saved before RemoveNode, and then the group list and that group's item view are rebuilt.
        /// </summary>
        private void MenuItemDelete_Click(object sender, RoutedEventArgs e) {
            int key = (int)((sender as System.Windows.Controls.MenuItem).Tag);
            FormatNode fn = FormatList.FindItemIndex(key);

            if(fn != null) {
                string s = fn.groupName;
                FormatList.RemoveNode(fn.groupName, fn.nodeName);

                this.GroupList.ItemsSource = null;
                QuantitiesTable_Loaded(null, null);
                CreateItemView(key, s);
            }
        }
    }
}
