using System.Windows.Forms;

namespace AlraVio
{
    public class RichTextBoxPrintCtrl : RichTextBox
    {
    }
}
