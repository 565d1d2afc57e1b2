using System.Drawing;

namespace ProEdit3
{
    /// <summary>
    /// One colouring rule of the ProgramTextBox: the text it recognizes (Token, and CloseToken for
    /// ToCloseToken), how far the colour reaches (DescriptorType), how a word is compared with the
    /// token (DescriptorRecognition), and the colour and font given to the matched text. A null
    /// Font leaves the font of the text box.
    /// </summary>
    public class HighlightDescriptor
    {
        public string Token;
        public string CloseToken;
        public Color Color;
        public Font Font;
        public DescriptorType DescriptorType;
        public DescriptorRecognition DescriptorRecognition;
        public bool UseForAutoComplete;

        public HighlightDescriptor(string token, Color color, Font font, DescriptorType descriptorType,
            DescriptorRecognition descriptorRecognition, bool useForAutoComplete)
            : this(token, null, color, font, descriptorType, descriptorRecognition, useForAutoComplete)
        {
        }

        public HighlightDescriptor(string token, string closeToken, Color color, Font font, DescriptorType descriptorType,
            DescriptorRecognition descriptorRecognition, bool useForAutoComplete)
        {
            Token = token;
            CloseToken = closeToken;
            Color = color;
            Font = font;
            DescriptorType = descriptorType;
            DescriptorRecognition = descriptorRecognition;
            UseForAutoComplete = useForAutoComplete;
        }
    }
}
