/*
 * Typed, user-scoped settings built on ApplicationSettingsBase. Each property reads or writes the
 * entry named after it through the indexer and casts it to its own type. The DefaultSettingValue
 * text is converted to that type and used until a value is stored. All code shares one
 * synchronized instance through Default. Values change in memory when assigned; they reach the
 * user's configuration only when that instance is saved.
 */
namespace AlraVio.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access to its values is thread-safe; the
        /// instance is created once, when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Every caller gets the same instance, so a value changed through one caller is seen by
        /// all others.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The default text "True" is parsed into a bool when no value has been stored yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsCalculator
        {
            // The key string must equal the property name, because ApplicationSettingsBase looks
            // settings up by property name; renaming one without the other breaks the lookup.
            get { return ((bool)(this["IsCalculator"])); }
            set { this["IsCalculator"] = value; }
        }

        /// <summary>
        /// String setting with no default text; the getter returns whatever string was last
        /// assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseKey
        {
            get { return ((string)(this["LicenseKey"])); }
            set { this["LicenseKey"] = value; }
        }

        /// <summary>
        /// The name is used as spelled, both for the property and for its indexer key; the two must
        /// stay identical.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RegistedMail
        {
            get { return ((string)(this["RegistedMail"])); }
            set { this["RegistedMail"] = value; }
        }

        /// <summary>
        /// Int setting whose default text "0" becomes the int 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TrialMode
        {
            // The getter unboxes with (int), so the stored value must really be an int and not
            // another numeric type.
            get { return ((int)(this["TrialMode"])); }
            set { this["TrialMode"] = value; }
        }

        /// <summary>
        /// WindowLeft, WindowTop, WindowWidth and WindowHeight default to 100, 100, 1024 and 720.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int WindowLeft
        {
            get { return ((int)(this["WindowLeft"])); }
            set { this["WindowLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int WindowTop
        {
            get { return ((int)(this["WindowTop"])); }
            set { this["WindowTop"] = value; }
        }

        /// <summary>
        /// Width defaults to 1024, paired with a height of 720 in WindowHeight.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int WindowWidth
        {
            get { return ((int)(this["WindowWidth"])); }
            set { this["WindowWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public int WindowHeight
        {
            get { return ((int)(this["WindowHeight"])); }
            set { this["WindowHeight"] = value; }
        }

        /// <summary>
        /// Stored as an int, so its meaning follows the numbering of whatever enum the reader casts
        /// it to; the default is 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MathTriMode
        {
            get { return ((int)(this["MathTriMode"])); }
            set { this["MathTriMode"] = value; }
        }

        /// <summary>
        /// Int with default 0; like MathTriMode, it has no enum type in the setting itself.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MathAccuracy
        {
            get { return ((int)(this["MathAccuracy"])); }
            set { this["MathAccuracy"] = value; }
        }

        /// <summary>
        /// Display mode and sub mode are kept as two separate ints, with defaults 1 and 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MathDisplayMode
        {
            get { return ((int)(this["MathDisplayMode"])); }
            set { this["MathDisplayMode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MathDisplaySubMode
        {
            get { return ((int)(this["MathDisplaySubMode"])); }
            set { this["MathDisplaySubMode"] = value; }
        }

        /// <summary>
        /// Digit counts with defaults of 2 for fixed places and 10 for floating places.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MathFixPlace
        {
            get { return ((int)(this["MathFixPlace"])); }
            set { this["MathFixPlace"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MathFloatPlace
        {
            get { return ((int)(this["MathFloatPlace"])); }
            set { this["MathFloatPlace"] = value; }
        }

        /// <summary>
        /// Whole number with default 12, so a fractional font size cannot be stored here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int MathFontSize
        {
            get { return ((int)(this["MathFontSize"])); }
            set { this["MathFontSize"] = value; }
        }

        /// <summary>
        /// Default font name "Courier New", kept as plain text rather than as a Font.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Courier New")]
        public string AnsiFontName
        {
            get { return ((string)(this["AnsiFontName"])); }
            set { this["AnsiFontName"] = value; }
        }

        /// <summary>
        /// Bool with default False.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HexInteger
        {
            get { return ((bool)(this["HexInteger"])); }
            set { this["HexInteger"] = value; }
        }

        /// <summary>
        /// Mode.InsertMode reads and writes this entry directly, so this setting is the worksheet's
        /// insert mode; the default is True.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool InsertMode
        {
            get { return ((bool)(this["InsertMode"])); }
            set { this["InsertMode"] = value; }
        }

        /// <summary>
        /// ShowGrid defaults to False and ShowBorders to True.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowGrid
        {
            get { return ((bool)(this["ShowGrid"])); }
            set { this["ShowGrid"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowBorders
        {
            get { return ((bool)(this["ShowBorders"])); }
            set { this["ShowBorders"] = value; }
        }

        /// <summary>
        /// ToolbarsEnabled and ToolbarsVisible are separate flags, and both default to True.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolbarsEnabled
        {
            get { return ((bool)(this["ToolbarsEnabled"])); }
            set { this["ToolbarsEnabled"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolbarsVisible
        {
            get { return ((bool)(this["ToolbarsVisible"])); }
            set { this["ToolbarsVisible"] = value; }
        }

        /// <summary>
        /// Kept as a colour name string, unlike LabelForeColor and LabelBackGround, which are typed
        /// as Color.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public string ToolbarColor
        {
            get { return ((string)(this["ToolbarColor"])); }
            set { this["ToolbarColor"] = value; }
        }

        /// <summary>
        /// Mode.ScreenMode's setter writes its enum value here as an int; the default is 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int ScreenMode
        {
            get { return ((int)(this["ScreenMode"])); }
            set { this["ScreenMode"] = value; }
        }

        /// <summary>
        /// Mode.ToolTrayView's setter writes its enum value here as an int; the default is 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ToolTrayView
        {
            get { return ((int)(this["ToolTrayView"])); }
            set { this["ToolTrayView"] = value; }
        }

        /// <summary>
        /// Stored as text with the default "English".
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("English")]
        public string ToolTipRegion
        {
            get { return ((string)(this["ToolTipRegion"])); }
            set { this["ToolTipRegion"] = value; }
        }

        /// <summary>
        /// Unlike ToolTipRegion this is an int, with default 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int KeyboardRegion
        {
            get { return ((int)(this["KeyboardRegion"])); }
            set { this["KeyboardRegion"] = value; }
        }

        /// <summary>
        /// Point settings are written as "x, y" text and converted to a Point; this one defaults to
        /// 0, 0. The key keeps the property's spelling.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point FunctionPadLosition
        {
            get { return ((global::System.Drawing.Point)(this["FunctionPadLosition"])); }
            set { this["FunctionPadLosition"] = value; }
        }

        /// <summary>
        /// Size settings are written as "width, height" text; the default here is 260 by 400.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("260, 400")]
        public global::System.Drawing.Size FunctionPadSize
        {
            get { return ((global::System.Drawing.Size)(this["FunctionPadSize"])); }
            set { this["FunctionPadSize"] = value; }
        }

        /// <summary>
        /// Place defaulting to 0, 0, like the other pad places.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point NumberPadLocation
        {
            get { return ((global::System.Drawing.Point)(this["NumberPadLocation"])); }
            set { this["NumberPadLocation"] = value; }
        }

        /// <summary>
        /// Default size 200 by 260.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200, 260")]
        public global::System.Drawing.Size NumberPadSize
        {
            get { return ((global::System.Drawing.Size)(this["NumberPadSize"])); }
            set { this["NumberPadSize"] = value; }
        }

        /// <summary>
        /// Place defaulting to 0, 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point KeyboardLocation
        {
            get { return ((global::System.Drawing.Point)(this["KeyboardLocation"])); }
            set { this["KeyboardLocation"] = value; }
        }

        /// <summary>
        /// Default size 700 by 250.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("700, 250")]
        public global::System.Drawing.Size KeyboardSize
        {
            get { return ((global::System.Drawing.Size)(this["KeyboardSize"])); }
            set { this["KeyboardSize"] = value; }
        }

        /// <summary>
        /// Place defaulting to 0, 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point SymbolPadLocation
        {
            get { return ((global::System.Drawing.Point)(this["SymbolPadLocation"])); }
            set { this["SymbolPadLocation"] = value; }
        }

        /// <summary>
        /// Default size 240 by 300.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("240, 300")]
        public global::System.Drawing.Size SymbolPadSize
        {
            get { return ((global::System.Drawing.Size)(this["SymbolPadSize"])); }
            set { this["SymbolPadSize"] = value; }
        }

        /// <summary>
        /// Unlike the pad places, this place defaults to 100, 100.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point ChartSeriesWindowLocation
        {
            get { return ((global::System.Drawing.Point)(this["ChartSeriesWindowLocation"])); }
            set { this["ChartSeriesWindowLocation"] = value; }
        }

        /// <summary>
        /// Default size 420 by 300.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("420, 300")]
        public global::System.Drawing.Size ChartSeriesWindowSize
        {
            get { return ((global::System.Drawing.Size)(this["ChartSeriesWindowSize"])); }
            set { this["ChartSeriesWindowSize"] = value; }
        }

        /// <summary>
        /// Bool with default True.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LabelTransparent
        {
            get { return ((bool)(this["LabelTransparent"])); }
            set { this["LabelTransparent"] = value; }
        }

        /// <summary>
        /// The colour name "Black" is converted into a Color value when no value is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color LabelForeColor
        {
            get { return ((global::System.Drawing.Color)(this["LabelForeColor"])); }
            set { this["LabelForeColor"] = value; }
        }

        /// <summary>
        /// The colour name "White" is converted into a Color value, the same default text that
        /// ToolbarColor keeps as a string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::System.Drawing.Color LabelBackGround
        {
            get { return ((global::System.Drawing.Color)(this["LabelBackGround"])); }
            set { this["LabelBackGround"] = value; }
        }

        /// <summary>
        /// The text "Arial, 10pt" is converted into a Font object by the settings' type conversion.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arial, 10pt")]
        public global::System.Drawing.Font LabelFont
        {
            get { return ((global::System.Drawing.Font)(this["LabelFont"])); }
            set { this["LabelFont"] = value; }
        }

        /// <summary>
        /// Int with default 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NarratorSpeed
        {
            get { return ((int)(this["NarratorSpeed"])); }
            set { this["NarratorSpeed"] = value; }
        }

        /// <summary>
        /// String with no default text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VoiceName
        {
            get { return ((string)(this["VoiceName"])); }
            set { this["VoiceName"] = value; }
        }

        /// <summary>
        /// String with no default text, stored apart from VoiceName.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VoiceCulture
        {
            get { return ((string)(this["VoiceCulture"])); }
            set { this["VoiceCulture"] = value; }
        }

        /// <summary>
        /// Int with default 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CultureFormat
        {
            get { return ((int)(this["CultureFormat"])); }
            set { this["CultureFormat"] = value; }
        }
    }
}
