/*
 * Holds one shared speech synthesizer for the whole program, with an asynchronous and a blocking
 * way to speak, and fills a window's voice menu with one item for each installed voice. It also
 * stores the window whose menu it filled, which the shared voice click handler uses to update its
 * label.
 */
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
    static class Speaker
    {
        public static SpeechSynthesizer speaker = new SpeechSynthesizer();
        public static VoiceFormat VoiceFormat = VoiceFormat.English;
        public static SpeakerWindow speakerWindow = null;

        public static void Say(string text)
        {
            // Returns at once while speech plays in the background; SyncSay blocks until the text
            // has been spoken.
            speaker.SpeakAsync(text);
        }

        public static void SyncSay(string text)
        {
            speaker.Speak(text);
        }

        public static void InitVoiceMenu(SpeakerWindow sw)
        {
            // Stored for SpeakerWindow.MenuVoice_Click, which is static and updates this window's
            // label.
            speakerWindow = sw;
            foreach (InstalledVoice iv in speaker.GetInstalledVoices())
            {
                VoiceInfo vi = iv.VoiceInfo;
                MenuItemSpeakerVoise mv = new MenuItemSpeakerVoise(vi);
           
                sw.MenuVoice.Items.Add(mv);
                mv.Click += SpeakerWindow.MenuVoice_Click;
            }
        }
   }

    public class MenuItemSpeakerVoise : MenuItem
    {
        public VoiceInfo voice;
        public MenuItemSpeakerVoise(VoiceInfo vi)
        {
            voice = vi;
            // The header shows the culture code and then the voice name, for example "en-US"
            // followed by the name.
            this.Header = voice.Culture.Name + " " + voice.Name;
        }
    }
}
