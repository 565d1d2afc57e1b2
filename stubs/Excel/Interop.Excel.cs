// Stand-in for Excel's interop assembly (Microsoft.Office.Interop.Excel), which no package registry serves.
// It holds only the members that DBTableBox calls, and instead of running Excel it reads the workbook file
// (.xlsx or .xls) with the ExcelDataReader package. On Windows the real interop assembly replaces it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks = new Workbooks();

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        // Reads every sheet of the file into memory; the file is closed again before Open returns.
        public Workbook Open(string Filename)
        {
            Workbook book = new Workbook();
            using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int c = 0; c < row.Length; c++)
                            row[c] = Value2Of(reader.GetValue(c));
                        rows.Add(row);
                    }
                    book.Sheets.Add(new Worksheet(reader.Name, rows));
                }
                while (reader.NextResult());
            }
            return book;
        }

        // Value2 gives a date or a time as its serial number, as Excel does.
        private static object Value2Of(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToOADate();
            if (value is TimeSpan)
                return ((TimeSpan)value).TotalDays;
            return value;
        }
    }

    public class Workbook
    {
        public Sheets Sheets = new Sheets();

        public void Close()
        {
            Sheets.Clear();
        }
    }

    public class Sheets : IEnumerable
    {
        private List<Worksheet> sheets = new List<Worksheet>();

        internal void Add(Worksheet sheet)
        {
            sheets.Add(sheet);
        }

        internal void Clear()
        {
            sheets.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return sheets.GetEnumerator();
        }
    }

    public class Worksheet
    {
        public string Name;
        internal List<object[]> cells;

        internal Worksheet(string name, List<object[]> rows)
        {
            Name = name;
            cells = rows;
        }

        // The smallest block that holds every filled cell; A1 alone on an empty sheet.
        public Range UsedRange
        {
            get
            {
                int top = -1, bottom = -1, left = -1, right = -1;
                for (int r = 0; r < cells.Count; r++)
                {
                    for (int c = 0; c < cells[r].Length; c++)
                    {
                        if (cells[r][c] == null)
                            continue;
                        if (top < 0) top = r;
                        bottom = r;
                        if (left < 0 || c < left) left = c;
                        if (c > right) right = c;
                    }
                }
                if (top < 0)
                    return new Range(this, 0, 0, 1, 1, 1);
                return new Range(this, top, left, bottom - top + 1, right - left + 1, (bottom - top + 1) * (right - left + 1));
            }
        }

        internal object GetCell(int row, int col)
        {
            if (row < 0 || row >= cells.Count || col < 0 || col >= cells[row].Length)
                return null;
            return cells[row][col];
        }
    }

    public class Range
    {
        private Worksheet sheet;
        private int top, left, rowCount, colCount;
        private int count;

        internal Range(Worksheet ws, int top, int left, int rowCount, int colCount, int count)
        {
            sheet = ws;
            this.top = top;
            this.left = left;
            this.rowCount = rowCount;
            this.colCount = colCount;
            this.count = count;
        }

        public Range Columns { get { return new Range(sheet, top, left, rowCount, colCount, colCount); } }
        public Range Rows { get { return new Range(sheet, top, left, rowCount, colCount, rowCount); } }
        public Range Cells { get { return new Range(sheet, top, left, rowCount, colCount, rowCount * colCount); } }
        public int Count { get { return count; } }

        // Row and column count from 1 at the range's top left cell.
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(sheet, top + Convert.ToInt32(RowIndex) - 1, left + Convert.ToInt32(ColumnIndex) - 1, 1, 1, 1); }
        }

        // One cell gives its value (null when empty), a block gives an array indexed from 1.
        public object Value2
        {
            get
            {
                if (rowCount == 1 && colCount == 1)
                    return sheet.GetCell(top, left);
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new int[] { rowCount, colCount }, new int[] { 1, 1 });
                for (int r = 0; r < rowCount; r++)
                    for (int c = 0; c < colCount; c++)
                        values[r + 1, c + 1] = sheet.GetCell(top + r, left + c);
                return values;
            }
        }
    }
}
