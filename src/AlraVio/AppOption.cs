/*
 * Declares the option enumerations the application uses for colour themes, compiler options,
 * keyboard layouts, calculation triggers, borders, cursors, screen sizes, chart backgrounds and
 * database loading. None of them carries behaviour.
 */
using System.ComponentModel;
using System.IO; //Directory
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

using AlraVio.Properties;

namespace AlraVio {
	public enum ColorTheme { light, blue, gray, dark, custom };
	public enum CompilerOption { coNoOption, coTest, coCapitalKeys };
	/// <summary>
	/// Unlike CompilerOption's values 0 to 2, these are powers of two, so they can be or-combined
	/// as bit flags.
	/// </summary>
	public enum CompilerOptionSet { csNoOption = 1, csTest = 2, coCapitalKeys = 4 };
	public enum KeyboardMode { kmDE, kmUS, kmIT, kmBRA };
	public enum AutoCalc { None, OnEqual, OnChange };
	public enum BorderType { None, Finder, Permanent, Custom };
	public enum BoxCursor { bcDefault, bcMove, bcSizeNW, bcSizeNO, bcSizeSO, bcSizeSW, bcHand };
	/// <summary>
	/// The attribute is only metadata: default(ScreenMode) is still Nil, because Nil is 0.
	/// </summary>
	[DefaultValue(ScreenMode.Classic)]
	public enum ScreenMode {
		Nil = 0, 
		Classic = 1, 
		Small = 2, 
		Medium = 3, 
		Large = 4
	};
	public enum ChartBackgroundStyle { Flat, SingleBorder, Default, Color, Gradient };
	/// <summary>
	/// Numbering starts at 1, so a zero value matches no named member.
	/// </summary>
	public enum DBAutoLoad { Automatic = 1, Ask = 2, Never = 3 }
	public enum MathBoxFrame { mfNever, mfOneType, mfActivated, mfEver };

}
