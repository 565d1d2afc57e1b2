/*
 * Declares Route, a pair of previous and next cells held as unsigned 16-bit values, and the Msg
 * codes.
 */
namespace AlraVio {
	public struct Route {
		public ushort prevCol, prevRow;
		public ushort nextCol, nextRow;
	}
	public enum Msg {
		mbPageLock, mbLineToLong, mbCellLock, mbTooManyRoots, mbRootParentErr, mbInvalidPos, mbUser, mbHigh
	}
}
