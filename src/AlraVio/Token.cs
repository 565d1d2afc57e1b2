namespace AlraVio
{
    public class Token : Number
    {
    }
}
