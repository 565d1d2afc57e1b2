/*
 * Holds the grid size, the cursor cell and an x and y position as six integers.
 */
namespace AlraVio {
    public struct TextGridData {
        public int cols, rows, csrCol, csrRow;
	    public int xPos, yPos;
    }
}
