using System.Windows.Forms;

namespace AlraVio {
	public class CoolTrackBar : TrackBar {
		// Tartomány kijelöléshez paraméterek
		public bool select = false; // kijelölt szakasz megjelenítve
		public int selStart = 0;    // a szakasz kiindulópontja
		public int selEnd = 0;      // és vége

		public int aPos;		    // előzetes pozíció
	}
}
