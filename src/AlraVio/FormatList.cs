namespace AlraVio
{
    public class FormatNode
    {
    }

    public class FormatList
    {
    }
}
