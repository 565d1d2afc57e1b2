/*
 * Holds one public static version number that any code may overwrite.
 */
namespace AlraVio
{
    public static class URTools
    {
        public static uint version = 50106;
    }
}
