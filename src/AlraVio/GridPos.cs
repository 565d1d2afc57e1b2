/*
 * Holds a column and row pair as plain integers, which default to zero.
 */
using System.Windows;

namespace AlraVio {
	public struct GridPos {
		public int col, row;
	}
}
