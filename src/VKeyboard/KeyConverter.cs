namespace VKeyboard
{
    public static class KeyConverter
    {
    }
}
