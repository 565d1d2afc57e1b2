/*
 * Declares DescriptorType and DescriptorRecognition, each with three members.
 */
namespace ProEdit3
{
    public enum DescriptorType
    {
        Word,
        ToEOL,
        ToCloseToken
    }
    public enum DescriptorRecognition
    {
        WholeWord,
        StartsWith,
        Contains
    }
}
