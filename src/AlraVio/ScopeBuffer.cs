/*
 * Linked-list node that holds one scope trace as drawable points.
 */
namespace AlraVio {
	public class ScopeBuffer {
		public System.Drawing.Point[] ray;

		public ScopeBuffer next;
	}
}
