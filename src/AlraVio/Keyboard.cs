/*
 * Keeps the key bindings for three bracket sets, each with a small and a large open and close
 * form, plus power and slash, in public static fields that the rest of the program reads.
 * InitKeyboard picks a layout method from a KeyboardMode. Every layout method except the US one
 * first calls InitKeyboardUS and then overwrites only the entries that differ, so US values fill
 * every gap. The private byte constants supply each entry's keyCode, while ch holds the
 * character's code from Convert.ToByte. The fields keep whatever the last Init call wrote.
 */
namespace AlraVio {
    public static class Keyboard {
        /// <summary>
        /// US key codes: the small and large forms of a set share one code and differ only in the
        /// shift and control flags that InitKeyboardUS sets.
        /// </summary>
        private const byte usBr1SOpen  = 0x39;
        private const byte usBr1SClose = 0x30;

        private const byte usBr1LOpen  = 0x39;
        private const byte usBr1LClose = 0x30;

        /// <summary>
        /// Sets 2 and 3 also share the same codes on this layout, so only the shift flag tells them
        /// apart.
        /// </summary>
        private const byte usBr2SOpen  = 0xdb;
        private const byte usBr2SClose = 0xdd;

        private const byte usBr2LOpen  = 0xdb;
        private const byte usBr2LClose = 0xdd;

        private const byte usBr3SOpen  = 0xdb;
        private const byte usBr3SClose = 0xdd;

        private const byte usBr3LOpen  = 0xdb;
        private const byte usBr3LClose = 0xdd;

        private const byte usPower     = 0x36;
        // kein kp
        private const byte usSlash     = 0xbf;

        public const string kbNameUS = "US default";


        /// <summary>
        /// German codes cover only set 1, power and slash; sets 2 and 3 keep the US values.
        /// </summary>
        private const byte deBr1SOpen  = 0x38;
        private const byte deBr1SClose = 0x39;

        private const byte deBr1LOpen  = 0x38;
        private const byte deBr1LClose = 0x39;


        private const byte dePower     = 0xdc;
        // kein kp
        private const byte deSlash     = 0x37;

        public const string kbNameDE = "German";


        private const byte itBr1SOpen  = 0x38;
        private const byte itBr1SClose = 0x39;

        private const byte itBr1LOpen  = 0x38;
        private const byte itBr1LClose = 0x39;

        /// <summary>
        /// For Italian only the large forms of sets 2 and 3 get their own codes; the small forms
        /// keep the US ones.
        /// </summary>
        private const byte itBr2LOpen  = 0xBA;
        private const byte itBr2LClose = 0xBB;

        private const byte itBr3LOpen  = 0xBA;
        private const byte itBr3LClose = 0xBB;


        private const byte itPower     = 0xdd;
        // kein kp
        private const byte itSlash     = 0x37  ;

        public const string kbNameIT = "Italian";


        /// <summary>
        /// Brazilian codes, which InitKeyboardFR also uses for the large bracket forms, power and
        /// slash.
        /// </summary>
        private const byte pobBr1SOpen    = 0x39;
        private const byte pobBr1SClose   = 0x30;

        private const byte pobBr1LOpen    = 0x39;
        private const byte pobBr1LClose   = 0x30;

        private const byte pobBr2SOpen    = 0xdd;
        private const byte pobBr2SClose   = 0xdc;

        private const byte pobBr2LOpen    = 0xdd;
        private const byte pobBr2LClose   = 0xdc;

        private const byte pobBr3SOpen    = 0xdd;
        private const byte pobBr3SClose   = 0xdc;

        private const byte pobBr3LOpen    = 0xdd;
        private const byte pobBr3LClose   = 0xdc;

        private const byte pobPower       = 0xde;
        // kein kp
        private const byte pobSlash       = 0xbb;

        public const string kbNamePTB = "BRAZIL";

        public const string kbNameFR = "FRENCH";

        /// <summary>
        /// Current bindings. Each entry records the character code, the key code, and whether shift
        /// and control must be down. Every Init method gives each large form control = true and
        /// each small form control = false, and power and slash always use control without shift.
        /// </summary>
        public static KeyCode br1SmallOpen;
        public static KeyCode br1LargeOpen;
        public static KeyCode br1SmallClose;
        public static KeyCode br1LargeClose;

        public static KeyCode br2SmallOpen;
        public static KeyCode br2LargeOpen;
        public static KeyCode br2SmallClose;
        public static KeyCode br2LargeClose;

        public static KeyCode br3SmallOpen;
        public static KeyCode br3LargeOpen;
        public static KeyCode br3SmallClose;
        public static KeyCode br3LargeClose;

        public static KeyCode power;
        public static KeyCode slash;

        /// <summary>
        /// Dispatches on the mode, with kmBRA mapped to InitKeyboardPOB. There is no default
        /// branch, so a mode without a case leaves every binding as it was.
        /// </summary>
        public static void InitKeyboard(KeyboardMode km) {
            switch (km) {
                case KeyboardMode.kmBRA:
                    InitKeyboardPOB();
                    break;
                case KeyboardMode.kmDE:
                    InitKeyboardDE();
                    break;
                case KeyboardMode.kmIT:
                    InitKeyboardIT();
                    break;
                case KeyboardMode.kmUS:
                    InitKeyboardUS();
                    break;
            }
        }

        /// <summary>
        /// Writes all fourteen entries, which makes it the base the other layouts build on. ch
        /// comes from Convert.ToByte on the character, so '9' gives 57 and '[' gives 91; a
        /// character above 255 would throw OverflowException.
        /// </summary>
        public static void InitKeyboardUS() {
            br1SmallOpen.ch = System.Convert.ToByte('9');
            br1SmallOpen.keyCode = usBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;

            // Set 1 pattern: the small form needs shift on the key, and the large form needs
            // control on the same key without shift.
            br1LargeOpen.ch = System.Convert.ToByte('9');
            br1LargeOpen.keyCode = usBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = System.Convert.ToByte('0');
            br1SmallClose.keyCode = usBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;

            br1LargeClose.ch = System.Convert.ToByte('0');
            br1LargeClose.keyCode = usBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;

            // Set 2 small forms need no modifier; the large forms add control.
            br2SmallOpen.ch = System.Convert.ToByte('[');
            br2SmallOpen.keyCode = usBr2SOpen;
            br2SmallOpen.shift = false;
            br2SmallOpen.control = false;

            br2LargeOpen.ch = System.Convert.ToByte('[');
            br2LargeOpen.keyCode = usBr2LOpen;
            br2LargeOpen.shift = false;
            br2LargeOpen.control = true;

            br2SmallClose.ch = System.Convert.ToByte(']');
            br2SmallClose.keyCode = usBr2SClose;
            br2SmallClose.shift = false;
            br2SmallClose.control = false;

            br2LargeClose.ch = System.Convert.ToByte(']');
            br2LargeClose.keyCode = usBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            // Set 3 reuses set 2's key and character and adds shift: the small form is shift
            // alone, the large form is shift with control. For '[' on US, the entry with shift
            // only is br3SmallOpen and the one with control only is br2LargeOpen.
            br3SmallOpen.ch = System.Convert.ToByte('[');
            br3SmallOpen.keyCode = usBr3SOpen;
            br3SmallOpen.shift = true;
            br3SmallOpen.control = false;

            br3LargeOpen.ch = System.Convert.ToByte('[');
            br3LargeOpen.keyCode = usBr3LOpen;
            br3LargeOpen.shift = true;
            br3LargeOpen.control = true;

            br3SmallClose.ch = System.Convert.ToByte(']');
            br3SmallClose.keyCode = usBr3SClose;
            br3SmallClose.shift = true;
            br3SmallClose.control = false;

            br3LargeClose.ch = System.Convert.ToByte(']');
            br3LargeClose.keyCode = usBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            // Power and slash are control-only bindings; on US the power character is '6' rather
            // than the '^' used by the other layouts.
            power.ch = System.Convert.ToByte('6');
            power.keyCode = usPower;
            power.shift = false;
            power.control = true;

            slash.ch = System.Convert.ToByte('/');
            slash.keyCode = usSlash;
            slash.shift = false;
            slash.control = true;
        }

        /// <summary>
        /// Calls InitKeyboardUS first so that sets 2 and 3 keep their US bindings; calling it
        /// afterwards would overwrite the German values. Set 1 moves one key down, opening on '8'
        /// and closing on '9', with the same shift and control pattern as US.
        /// </summary>
        public static void InitKeyboardDE() {
            InitKeyboardUS();

            br1SmallOpen.ch = System.Convert.ToByte('8');
            br1SmallOpen.keyCode = deBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;

            br1LargeOpen.ch = System.Convert.ToByte('8');
            br1LargeOpen.keyCode = deBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = System.Convert.ToByte('9');
            br1SmallClose.keyCode = deBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;

            br1LargeClose.ch = System.Convert.ToByte('9');
            br1LargeClose.keyCode = deBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;


            // Power takes the '^' character here, where US uses '6'.
            power.ch = System.Convert.ToByte('^');
            power.keyCode = dePower;
            power.shift = false;
            power.control = true;

            slash.ch = System.Convert.ToByte('/');
            slash.keyCode = deSlash;
            slash.shift = false;
            slash.control = true;
        }

        /// <summary>
        /// Handles set 1 and power the same way as German, but also changes the large forms of sets
        /// 2 and 3 while their small forms keep the US codes.
        /// </summary>
        public static void InitKeyboardIT() {
            InitKeyboardUS();

            br1SmallOpen.ch = System.Convert.ToByte('8');
            br1SmallOpen.keyCode = itBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;

            br1LargeOpen.ch = System.Convert.ToByte('8');
            br1LargeOpen.keyCode = itBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = System.Convert.ToByte('9');
            br1SmallClose.keyCode = itBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;

            br1LargeClose.ch = System.Convert.ToByte('9');
            br1LargeClose.keyCode = itBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;

            br2LargeOpen.ch = System.Convert.ToByte('[');
            br2LargeOpen.keyCode  = itBr2LOpen;
            br2LargeOpen.shift    = false;
            br2LargeOpen.control  = true;

            br2LargeClose.ch = System.Convert.ToByte(']');
            br2LargeClose.keyCode = itBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            // Large set 2 and large set 3 share one key code here, so shift alone decides which of
            // them a binding describes.
            br3LargeOpen.ch = System.Convert.ToByte('[');
            br3LargeOpen.keyCode  = itBr3LOpen;
            br3LargeOpen.shift    = true;
            br3LargeOpen.control  = true;

            br3LargeClose.ch = System.Convert.ToByte(']');
            br3LargeClose.keyCode = itBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            power.ch = System.Convert.ToByte('^');
            power.keyCode = itPower;
            power.shift = false;
            power.control = true;

            slash.ch = System.Convert.ToByte('/');
            slash.keyCode = itSlash;
            slash.shift = false;
            slash.control = true;
        }

        /// <summary>
        /// Set 1 and the small forms of sets 2 and 3 stay as InitKeyboardUS left them; only the
        /// large bracket forms, power and slash change.
        /// </summary>
        public static void InitKeyboardPOB() {
            InitKeyboardUS();

            br2LargeOpen.ch = System.Convert.ToByte('[');
            br2LargeOpen.keyCode  = pobBr2LOpen;
            br2LargeOpen.shift    = false;
            br2LargeOpen.control  = true;

            br2LargeClose.ch = System.Convert.ToByte(']');
            br2LargeClose.keyCode = pobBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            br3LargeOpen.ch = System.Convert.ToByte('[');
            br3LargeOpen.keyCode  = pobBr3LOpen;
            br3LargeOpen.shift    = true;
            br3LargeOpen.control  = true;

            br3LargeClose.ch = System.Convert.ToByte(']');
            br3LargeClose.keyCode = pobBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            power.ch = System.Convert.ToByte('^');
            power.keyCode = pobPower;
            power.shift = false;
            power.control = true;

            slash.ch = System.Convert.ToByte('/');
            slash.keyCode = pobSlash;
            slash.shift = false;
            slash.control = true;
        }

        /// <summary>
        /// Starts from the US bindings, then gives the large bracket forms, power and slash the
        /// Brazilian key codes.
        /// </summary>
        public static void InitKeyboardFR() {
            InitKeyboardUS();

            br2LargeOpen.ch = System.Convert.ToByte('[');
            br2LargeOpen.keyCode  = pobBr2LOpen;
            br2LargeOpen.shift    = false;
            br2LargeOpen.control  = true;

            br2LargeClose.ch = System.Convert.ToByte(']');
            br2LargeClose.keyCode = pobBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            br3LargeOpen.ch = System.Convert.ToByte('[');
            br3LargeOpen.keyCode  = pobBr2LOpen;
            br3LargeOpen.shift    = true;
            br3LargeOpen.control  = true;

            br3LargeClose.ch = System.Convert.ToByte(']');
            br3LargeClose.keyCode = pobBr2LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            power.ch = System.Convert.ToByte('^');
            power.keyCode = pobPower;
            power.shift = false;
            power.control = true;

            slash.ch = System.Convert.ToByte('/');
            slash.keyCode = pobSlash;
            slash.shift = false;
            slash.control = true;
        }
    }
}
