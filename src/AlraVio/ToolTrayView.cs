/*
 * Declares ToolTrayView with explicit int values zero through three.
 */
namespace AlraVio
{
    public enum ToolTrayView : int
    {
        TwoRows = 0,
        ThreeRows = 1,
        Custom = 2,
        Ribbon = 3,
    }
}
