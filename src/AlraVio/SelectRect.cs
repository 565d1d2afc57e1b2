/*
 * Groups a WPF Rect with a TextGrid value and a DrawList value.
 */
using System.Windows;

namespace AlraVio {
	public struct SelectRect {
		public Rect rect;
		public TextGrid grid;
		public DrawList index;
	}
}
