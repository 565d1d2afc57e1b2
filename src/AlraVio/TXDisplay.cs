/*
 * Builds a MathBox that acts only as a display: it has a grid widened to a given column count, no
 * border, and none of the MathBox editing or mouse handlers. Several base properties are hidden
 * with `new`, and most of the hidden ones become read-only. Because they are hidden rather than
 * overridden, they apply only when the object is accessed as a TXDisplay. The constructor places
 * the box just outside its parent's margin and repaints it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio
{
    public class TXDisplay : MathBox
    {
        /// <summary>
        /// The setter computes the grid cell size from the control's Font.Height, not from the
        /// value passed in. With a Font.Height of 18, RowHeight is 18 and ColWidth is (int)(18 /
        /// 1.8) = 10.
        /// </summary>
        new public float fontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                RowHeight = (int)(Font.Height / 1.0f);
                ColWidth = (int)(Font.Height / 1.8f);
            }
        }
        new public string fontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }
        new public bool subMode
        {
            get { return _subMode; }
            set { _subMode = value; }
        }
        new public bool superMode
        {
            get { return _superMode; }
            set { _superMode = value; }
        }
        new public bool TableAxisVisible
        {
            get { return _TableAxisVisible; }
            set { _TableAxisVisible = value; }
        }
        new public DisplayMode displayMode
        {
            get { return _displayMode; }
        }
        new public int fixDigits
        {
            get { return _fixDigits; }
        }
        new public int floatDigits
        {
            get { return _floatDigits; }
        }
        /// <summary>
        /// Always returns -1, whatever the base box holds.
        /// </summary>
        new public int digits
        {
            get { return -1; }
        }
        new public Prefix aPrefix
        {
            get { return _aPrefix; }
        }
        new public Prefix ePrefix
        {
            get { return _ePrefix; }
        }
        new public bool useResultBox
        {
            get { return _useResultBox; }
        }
        public TXDisplay(int cols)
        {
            textGrid = new TextGrid(this);
            // Appends columns until colCount reaches cols. If the new grid already has cols
            // columns or more, nothing is added.
            for (int i = textGrid.colCount; i < cols; i++)
                textGrid.AppendCol();

            boxType = BoxType.TXDisplay;

            // Unhooks the keyboard, focus, resize, visibility and mouse handlers, including the
            // Box_ mouse handlers, so the box reacts to none of those events through them.
            KeyDown -= EditKeyDown;
            KeyPress -= EditKeyPress;
            KeyUp -= EditKeyUp;
            MouseClick -= MathBox_MouseClick;
            MouseUp -= MathBox_MouseUp;
            MouseDown -= MathBox_MouseDown;
            MouseMove -= MathBox_MouseMove;
            Resize -= MathBox_Resize;
            VisibleChanged -= EditVisibleChanged;
            LostFocus -= MathBox_LostFocus;
            GotFocus -= MathBox_GotFocus;
            PreviewKeyDown -= MathBox_PreviewKeyDown;
            DoubleClick -= MathBox_DoubleClick;

            MouseUp -= Box_MouseUp;
            MouseDown -= Box_MouseDown;
            MouseMove -= Box_MouseMove;
            MouseClick -= Box_MouseClick;

            fontSize = 10.0f;
            IsBorderLine = false;
            solidBorder = BorderType.None;
            // Offsets the box by -Global.margin on both axes and makes it 2 * margin - 2 taller
            // than its parent, so it extends past the parent's margin at the top and bottom.
            left = -Global.margin;
            top = -Global.margin;
            height = Parent.Height + 2 * Global.margin - 2;
            Refresh();
        }
    }
}
