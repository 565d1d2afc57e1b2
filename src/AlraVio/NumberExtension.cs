namespace AlraVio
{
    // Cache that a Number carries while it is shown: the list limits that size a table column,
    // and the text pieces that the table passes record for an entry.
    public class NumberExtension
    {
        public Number minListValue = null;
        public Number maxListValue = null;
        public short maxStringLen = 0;

        public string resultString = "";
        public string exponentString = "";
        public string postResultString = "";
        public string unitString = "";
        public int resultLength = 0;
    }
}
