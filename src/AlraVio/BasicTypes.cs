namespace AlraVio
{
    public struct WarnItem
    {
        public Warnings item;
        public string text;
    }

    public enum Warnings
    {
        Nil, RadMode, DegMode
    }

    public enum TrialMode
    {
        Non, Expired, Active, Extendet
    }
}
