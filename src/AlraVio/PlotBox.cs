/*
 * Empty Box subtype that adds no members of its own.
 */
namespace AlraVio
{
    public class PlotBox : Box
    {
    }
}
