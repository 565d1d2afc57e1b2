/*
 * Provides a settings window for the shared narrator: speaking speed, voice and the number format
 * used for speech, with each change applied to the synthesizer at once and written to the
 * application settings. When it opens, its controls are filled from the synthesizer's current
 * state. Voice menu clicks arrive through a static handler that InitVoiceMenu attaches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Speech.Synthesis;

namespace AlraVio
{
    /// <summary>
    /// Interaction logic for SpeakerWindow.xaml
    /// </summary>
    public partial class SpeakerWindow: Window
    {
        public static VoiceFormat VoiceFormat = VoiceFormat.English;
        SpeakerWindow speakerWindow;
        
        public SpeakerWindow()
        {
            InitializeComponent();

            speakerWindow = this;
            this.Background = MainWindow.UniBackgroundColor;

            Closed += SpeakerWindow_Closed;

            // Setting the slider raises ValueChanged when the value differs, which writes the same
            // rate back to the synthesizer and the settings.
            SliderSpeed.Value = Speaker.speaker.Rate;
            TextBlockNarratorLanguage.Text = Speaker.speaker.Voice.Culture.Name + " " + Speaker.speaker.Voice.Name;
            if (Speaker.VoiceFormat == VoiceFormat.English)
            {
                RadioButtonFormatEN.IsChecked = true;
            }
            else
            {
                RadioButtonFormatDE.IsChecked = true;
            }
      
        }

        void SpeakerWindow_Closed(object sender, EventArgs e)
        {
            // Clears the reference held in EVH.sw, so a closed window is no longer used there.
            EVH.sw = null;
        }

        private void SliderSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is cut down to an integer, since the synthesizer rate takes
            // integers (-10 to 10).
            int val = (int)e.NewValue;
            
            Speaker.speaker.Rate = val;

            TextBlockSliderValue.Text = val.ToString();
            Properties.Settings.Default.NarratorSpeed = val;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Static so that menu items from Speaker.InitVoiceMenu can attach to it; it writes to
        /// Speaker.speakerWindow, so InitVoiceMenu must have run first. The voice is chosen by
        /// name, and both its name and culture are saved.
        /// </summary>
        public static void MenuVoice_Click(object sender, RoutedEventArgs e)
        {
            VoiceInfo vi = (sender as MenuItemSpeakerVoise).voice;
            Speaker.speaker.SelectVoice(vi.Name);

            Properties.Settings.Default.VoiceName = vi.Name;
            Properties.Settings.Default.VoiceCulture = vi.Culture.Name;
            Speaker.speakerWindow.TextBlockNarratorLanguage.Text = vi.Culture.Name + " " + vi.Name; 
        }

        private void RadioButtonFormatEN_Click(object sender, RoutedEventArgs e)
        {
            VoiceFormat = VoiceFormat.English;
            // The saved value 0 means English here, and 1 means Deutsch in the handler below; the
            // window's and the speaker's format are both updated so they stay the same.
            Properties.Settings.Default.CultureFormat = 0;
            Speaker.VoiceFormat = VoiceFormat.English;
        }

        private void RadioButtonFormatDE_Click(object sender, RoutedEventArgs e)
        {
            VoiceFormat = VoiceFormat.Deutsch;
            Properties.Settings.Default.CultureFormat = 1;
            Speaker.VoiceFormat = VoiceFormat.Deutsch;
        }
    }
}
