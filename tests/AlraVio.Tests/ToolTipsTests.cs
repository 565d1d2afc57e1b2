/*
 * Writes the default tooltip file into a fresh temp folder, edits one entry, and reads the edited
 * copy back. The real ToolTipPath is saved first and restored in the finally block, together with
 * the English texts.
 */
using System.IO;
using Xunit;

namespace AlraVio.Tests
{
    // Menu > Write tooltips writes default.xml; the language menu reads a tooltip file back.
    public class ToolTipsTests
    {
        [Fact]
        public void WrittenTooltipFileReadsBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            string oldPath = XmlToolTips.ToolTipPath;
            XmlToolTips.ToolTipPath = dir;
            try
            {
                // The German and English titles must differ, otherwise the read-back checks below
                // could pass without anything being read.
                ToolTips.InitToolTipsGer();
                string german = ToolTips.OpenTitle;
                ToolTips.InitToolTipsEng();
                Assert.NotEqual(german, ToolTips.OpenTitle);
                XmlToolTips.WriteDefaultFile();

                string file = dir + XmlToolTips.defaultFile + ".xml";
                string xml = File.ReadAllText(file);
                Assert.Contains("<OpenTitle>" + ToolTips.OpenTitle + "</OpenTitle>", xml);
                // named as ReadToolTips builds the path (ToolTipPath + "\\" + file)
                File.WriteAllText(dir + "\\mine.xml", xml.Replace("<OpenTitle>" + ToolTips.OpenTitle + "<", "<OpenTitle>Open a sheet<"));

                // Switching to German first means that the English SaveTitle afterwards can only
                // have come from the file.
                ToolTips.InitToolTipsGer();
                XmlToolTips.ReadToolTips("mine");
                Assert.Equal("Open a sheet", ToolTips.OpenTitle);
                Assert.NotEqual(german, ToolTips.SaveTitle);
            }
            finally
            {
                XmlToolTips.ToolTipPath = oldPath;
                ToolTips.InitToolTipsEng();
                // Removes the folder together with both XML files.
                Directory.Delete(dir, true);
            }
        }
    }
}
