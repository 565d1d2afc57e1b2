namespace AlraVio
{
    public class NumberExtension
    {
    }
}
