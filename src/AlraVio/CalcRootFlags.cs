/*
 * Declares the root bit indices together with their matching flag-set masks for calculation and
 * drawing.
 */
using System.Windows;
using System.IO;     //BinaryReader
using System.Text;   //Encoding

namespace AlraVio {
    /// <summary>
    /// Each value is a distinct power of two, so cases can be or-combined into one mask.
    /// </summary>
    internal enum RootInfoCase {
        rootData = 1,
        objData = 2,
        sysData = 4,
        extData = 8,
    }

    internal enum CalcRootBits {
        caRootBase = 0, caRoot1 = 1, caRoot2 = 2, caRoot3 = 3, caRoot4 = 4, caRoot5 = 5, caRoot6 = 6, caRootMax = 7
    }
    public enum CalcRootFlagSet {
        /// <summary>
        /// Each mask is 1 shifted left by the index of the same name, for example caRoot3 = 3 gives
        /// csRoot3 = 1 &lt;&lt; 3 = 8.
        /// </summary>
        csRootBase = 1, csRoot1 = 2, csRoot2 = 4, csRoot3 = 8, csRoot4 = 16, csRoot5 = 32, csRoot6 = 64, csRootMax = 128
    }
    public enum DrawRootBits {
        /// <summary>
        /// dwRootBits = 8 is one past dwRootMax = 7, which equals the number of bit positions.
        /// </summary>
        dwRootBase = 0, dwRoot1 = 1, dwRoot2 = 2, dwRoot3 = 3, dwRoot4 = 4, dwRoot5 = 5, dwRoot6 = 6, dwRootMax = 7, dwRootBits = 8
    }
    public enum DrawRootFlagSet {
        dsRootNil = 0, dsRootBase = 1, dsRoot1 = 2, dsRoot2 = 4, dsRoot3 = 8, dsRoot4 = 16, dsRoot5 = 32, dsRoot6 = 64, dsRootMax = 128
    }
}
