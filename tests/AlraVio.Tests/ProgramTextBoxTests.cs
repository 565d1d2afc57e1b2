/*
 * Feeds four colouring rules and a separator list to ProgramTextBox.Scan, which reports each match
 * as a start, a length and the rule that matched.
 */
using System.Collections.Generic;
using System.Drawing;
using ProEdit3;
using Xunit;

namespace AlraVio.Tests
{
    // The program box's colouring rules, as ProgramBox builds them, applied to a short program.
    public class ProgramTextBoxTests
    {
        [Fact]
        public void ColoursKeywordsCommentsAndBlocks()
        {
            List<HighlightDescriptor> rules = new List<HighlightDescriptor>
            {
                new HighlightDescriptor("//", Color.Green, null, DescriptorType.ToEOL, DescriptorRecognition.StartsWith, false),
                new HighlightDescriptor("/*", "*/", Color.Green, null, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith, false),
                new HighlightDescriptor("if", Color.Blue, null, DescriptorType.Word, DescriptorRecognition.WholeWord, true),
                new HighlightDescriptor("while", Color.Blue, null, DescriptorType.Word, DescriptorRecognition.WholeWord, true),
            };
            List<char> seperators = new List<char> { ' ', '\r', '\n', '(', ')' };
            // "If" is marked although the rule says "if", while "iffy" is not, because whole-word
            // recognition needs the word to end there. The "//" comment runs only to the newline.
            string program = "If(x) // note\nwhile /* a b */ iffy";

            List<string> marked = new List<string>();
            ProgramTextBox.Scan(program, rules, seperators, (start, length, hd) => marked.Add(program.Substring(start, length) + ":" + hd.Color.Name));

            Assert.Equal(new[] { "If:Blue", "// note:Green", "while:Blue", "/* a b */:Green" }, marked);
        }
    }
}
