namespace Microsoft.Office.Interop.Excel
{
    public class Application { public Workbooks Workbooks; }
    public class Workbooks { public Workbook Open(string name) { return null; } }
    public class Workbook { public Sheets Sheets; public void Close() { } }
    public class Sheets : System.Collections.Generic.List<Worksheet> { }
    public class Worksheet { public string Name; public Range UsedRange; }
    public class Range { public Range Columns; public Range Rows; public int Count; public object Value2; public object this[int r, int c] { get { return null; } } public Range Cells; }
}
