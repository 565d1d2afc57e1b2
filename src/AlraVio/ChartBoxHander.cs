/*
 * Copies the name selected in the actual math box's text grid into a chart box, either as its
 * reference variable (also setting the title and reference box) or as its X-axis name and
 * reference box; nothing changes if no math box is active or no name is selected.
 */
using System;

namespace AlraVio {
    public static class ChartBoxHander {
        public static void ChartReference(ChartBox cb) {
            MathBox mb = Global.actualMathBox;
            if (mb != null) {
                TChar[] tch = new TChar[64];
                if (mb.textGrid.GetSelectedName(ref tch)) {
                    tch.CopyTo(cb.referenceText, 0);
                    cb.referenceBox = mb;
                    cb.SetTitle(Tools.TxToUnicode(tch));
                }
            }
        }

        public static void ChartXReference(ChartBox cb) {
            MathBox mb = Global.actualMathBox;
            if (mb != null) {
                TChar[] tch = new TChar[64];
                if (mb.textGrid.GetSelectedName(ref tch)) {
                    tch.CopyTo(cb.xAxisName, 0);
                    cb.xAxisReferenzBox = mb;
                }
            }
        }

        public static void Test() {
            ChartBox chartBox = Global.actualChartBox;
        }
    }
}
