using AlraVio;

namespace ProEdit3
{
    public class ProgramTextBox : RichTextBoxPrintCtrl
    {
    }
}
