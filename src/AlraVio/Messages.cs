namespace AlraVio
{
    public class Messages
    {
    }
}
