/*
 * Holds one node of a doubly linked list joined by next and prev, carrying a DrawSign kind, a pen,
 * a rectangle, a name and a count.
 */
using System.Drawing;

namespace AlraVio
{
    /// <summary>
    /// おそろしい名前ですが、0x14 DrawSignなどに使います。
    /// </summary>
    public class DrawList
    {

        public DrawList next = null;

        /// <summary>
        /// 前のポインタ
        /// </summary>
        public DrawList prev = null;

        public DrawSign drawSign = DrawSign.dsNil;
        public Pen pen = null;
        public Rectangle rect;
        public string name;
        public int cnt;
    }


}
