namespace AlraVio
{
    public class WindowFunctions : System.Windows.Window
    {
    }
}
