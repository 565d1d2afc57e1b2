/*
 * Builds a one-sheet .xlsx file by hand in the temp folder and opens it through
 * Application.Workbooks.Open. It then checks the sheet name, the size of the used range and three
 * cell values, using the same Range calls the importer makes. Open reads every sheet into memory
 * and closes the file before it returns, so the finally block can delete the file even though the
 * workbook object is still in use.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace AlraVio.Tests
{
    // The table box's Excel import, through the calls DBTableBox makes on the workbook.
    public class ExcelTests
    {
        private static void Entry(ZipArchive zip, string name, string xml)
        {
            // Each part is written as UTF-8 without a byte order mark, with the XML declaration
            // placed directly before the part's body.
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }

        // A workbook with one sheet "Data": a header row x | y, two rows of numbers and an empty cell.
        private static string WriteWorkbook()
        {
            // A random name gives each run its own file, and the finally block in the test removes
            // it again.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // Disposing the archive writes its central directory, so the package on disk is
            // complete only once this block ends, which is before the path is returned.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Maps the rels and xml extensions to their content types and overrides the types
                // of the workbook and sheet parts.
                Entry(zip, "[Content_Types].xml",
                    "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                    "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>" +
                    "</Types>");
                Entry(zip, "_rels/.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                // The sheet's r:id "rId1" resolves through xl/_rels/workbook.xml.rels below, not
                // through the root .rels, which reuses the same id for the workbook part.
                Entry(zip, "xl/workbook.xml",
                    "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rel + "\"><sheets>" +
                    "<sheet name=\"Data\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Entry(zip, "xl/_rels/workbook.xml.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                // Row 3 holds only A3, so B3 stays empty. Text cells are inline strings, so the
                // package needs no shared string table.
                Entry(zip, "xl/worksheets/sheet1.xml",
                    "<worksheet xmlns=\"" + main + "\"><sheetData>" +
                    "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>x</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>y</t></is></c></row>" +
                    "<row r=\"2\"><c r=\"A2\"><v>1</v></c><c r=\"B2\"><v>2.5</v></c></row>" +
                    "<row r=\"3\"><c r=\"A3\"><v>3</v></c></row>" +
                    "</sheetData></worksheet>");
            }
            return path;
        }

        [Fact]
        public void ReadsTheSheetTheUserPicks()
        {
            string path = WriteWorkbook();
            try
            {
                Application apps = new Application();
                Workbook book = apps.Workbooks.Open(path);
                Worksheet sheet = null;
                // The loop keeps the last sheet it sees, and with a single sheet that is "Data".
                foreach (object obj in book.Sheets)
                    sheet = obj as Worksheet;
                Assert.Equal("Data", sheet.Name);

                // The filled cells span rows 1 to 3 and columns A to B, so UsedRange starts at A1
                // and covers 3 rows by 2 columns.
                Range range = sheet.UsedRange;
                Assert.Equal(2, range.Columns.Count);
                Assert.Equal(3, range.Rows.Count);
                // Indexes count from 1 at the range's top left cell, which is A1 here, so [1, 2]
                // is B1 and [3, 2] further down is B3.
                Assert.Equal("y", (range.Cells[1, 2] as Range).Value2.ToString());
                Assert.Equal(2.5, (double)(range.Cells[2, 2] as Range).Value2);
                // B3 was never written, so the single-cell Value2 returns null instead of an empty
                // string.
                Assert.Null((range.Cells[3, 2] as Range).Value2);
                book.Close();
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
