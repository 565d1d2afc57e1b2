/*
 * Wires a routed command that opens a narrator settings window. The constructor stores the main
 * window and binds the command to Global.window, and the command stays enabled only while no
 * window is held in sw.
 */
using System.Speech.Synthesis;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlraVio
{
    public class EVH
    {
		public static MainWindow MW;
		public static RoutedUICommand CommandNarratorSettings = new RoutedUICommand("Narrator", "Narrator", typeof(SpeakerWindow));
		public static CommandBinding bindingNarratorSettings;
		public static SpeakerWindow sw = null;
		public EVH(MainWindow mw)
		{
			MW = mw;
			InitCommandNarratorSettings();
		}
		static void InitCommandNarratorSettings()
		{
			bindingNarratorSettings = new CommandBinding(CommandNarratorSettings);
			bindingNarratorSettings.CanExecute += new CanExecuteRoutedEventHandler(CommandNarratorSettings_CanExecute);
			bindingNarratorSettings.Executed += new ExecutedRoutedEventHandler(CommandNarratorSettings_Execute);
			Global.window.CommandBindings.Add(bindingNarratorSettings);
		}
		public static void CommandNarratorSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (sw == null);
		}
		/// <summary>
		/// Creates the window and makes Global.window its owner so it opens centred there.
		/// Speaker.InitVoiceMenu fills its voice menu before it is shown modelessly. Storing it in
		/// sw disables the command.
		/// </summary>
		public static void CommandNarratorSettings_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			sw = new SpeakerWindow();
			sw.Owner = Global.window;
			sw.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			Speaker.InitVoiceMenu(sw);
			sw.Show();
		}
	}
}
