/*
 * Wraps Excel COM interop in a few small classes: Application starts or wraps an Excel instance
 * and opens workbooks, Workbook hands out its active sheet, Worksheet trims a row or column to its
 * filled extent, and Range reads, writes and searches cells by 1-based index. The row and column
 * counts that Worksheet works out are stored in each Range, and GetValues uses them to decide how
 * many cells to read. Disposing an Application quits Excel and disposing a Workbook closes it.
 */
using System;
using System.Linq;

namespace galtaNo.EXCEL_API
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// An Excel instance; disposing it quits Excel.
    /// </summary>
    public class Application : IDisposable
    {
        readonly Excel.Application _app;

        /// <summary>
        /// Starts a new Excel instance; visible decides whether its window shows.
        /// </summary>
        public Application(bool visible)
        {
            _app = new Excel.Application { Visible = visible };
        }

        /// <summary>
        /// Wraps an Excel instance that already exists, as Worksheet.Application does; disposing
        /// this wrapper quits that same instance.
        /// </summary>
        internal Application(Excel.Application app)
        {
            _app = app;
        }

        public bool Visible
        {
            get { return _app.Visible; }
            set { _app.Visible = value; }
        }

        public Workbook OpenWorkbook(string path)
        {
            // The opened workbook is returned as a Workbook, whose Dispose closes it.
            return new Workbook(_app.Workbooks.Open(path));
        }

        public void Dispose()
        {
            _app.Quit();
        }
    }

    /// <summary>
    /// An open workbook; disposing it closes the workbook.
    /// </summary>
    public class Workbook : IDisposable
    {
        readonly Excel.Workbook _workbook;

        internal Workbook(Excel.Workbook workbook)
        {
            _workbook = workbook;
        }

        public Worksheet ActiveSheet
        {
            // Each read builds a new Worksheet around whichever sheet is active at that moment.
            get { return new Worksheet((Excel.Worksheet)_workbook.ActiveSheet); }
        }

        public void Dispose()
        {
            _workbook.Close();
        }
    }

    public class Worksheet
    {
        readonly Excel.Worksheet _worksheet;

        public Worksheet(Excel.Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public Application Application
        {
            get { return new Application(_worksheet.Application); }
        }

        /// <summary>
        /// Row (1-based) up to its last filled column.
        /// </summary>
        public Range GetRow(int row)
        {
            var cells = (Excel.Range)_worksheet.Rows[row];
            var used = _worksheet.UsedRange;
            // UsedRange may start after column 1, so its first column plus its width minus one
            // gives the rightmost used column. For example, used columns starting at 2 and
            // spanning 4 give 5, and LastFilled then trims this row's empty trailing cells.
            return new Range(cells, 1, LastFilled(cells, used.Column + used.Columns.Count - 1));
        }

        /// <summary>
        /// Column (1-based) down to its last filled row.
        /// </summary>
        public Range GetColumn(int column)
        {
            var cells = (Excel.Range)_worksheet.Columns[column];
            var used = _worksheet.UsedRange;
            // Works the same way down the rows: a used range that starts at row 3 and spans 10
            // rows gives 12 before trimming.
            return new Range(cells, LastFilled(cells, used.Row + used.Rows.Count - 1), 1);
        }

        static int LastFilled(Excel.Range cells, int count)
        {
            // Steps back from the last used index while the cell is empty and stops at 1, so a
            // fully empty row or column still reports one cell. For example, count 5 with cells 5
            // and 4 empty returns 3.
            while (count > 1 && ((Excel.Range)cells[count]).Value2 == null)
            {
                count--;
            }
            return count;
        }
    }

    /// <summary>
    /// A row, a column or a cell; indexes are 1-based.
    /// </summary>
    public class Range
    {
        readonly Excel.Range _cells;

        internal Range(Excel.Range cells, int rowCount, int columnCount)
        {
            _cells = cells;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int RowCount { get; }

        public int ColumnCount { get; }

        public int ColumnIx
        {
            get { return _cells.Column; }
        }

        /// <summary>
        /// First cell whose text is <paramref name="text"/>, null when there is none.
        /// </summary>
        public Range FindFirst(string text)
        {
            // xlWhole matches only cells whose whole content equals text, not cells that merely
            // contain it. When nothing matches, Find gives null.
            var cell = _cells.Find(text, LookAt: Excel.XlLookAt.xlWhole);
            return cell == null ? null : new Range(cell, 1, 1);
        }

        public T GetValue<T>(int index)
        {
            var value = ((Excel.Range)_cells[index]).Value2;
            // An empty cell gives default(T), such as 0 for int or null for string. Numbers arrive
            // from Value2 as double, so ChangeType turns 3.0 into the int 3.
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        public void SetValue(int index, object value)
        {
            ((Excel.Range)_cells[index]).Value2 = value;
        }

        /// <summary>
        /// Values of all cells; the first (header) cell only when <paramref name="includeHeader"/>.
        /// </summary>
        public object[] GetValues(bool includeHeader)
        {
            // Reads cells by linear index over RowCount*ColumnCount cells. Without the header it
            // starts at 2 and reads one cell fewer, so a column with RowCount 5 gives indexes 2 to
            // 5, four values.
            return Enumerable.Range(includeHeader ? 1 : 2, RowCount * ColumnCount - (includeHeader ? 0 : 1)).Select(i => ((Excel.Range)_cells[i]).Value2).ToArray();
        }

        public string[] GetStringValues(bool includeHeader)
        {
            // Convert.ToString turns empty (null) cells into empty strings.
            return GetValues(includeHeader).Select(v => Convert.ToString(v)).ToArray();
        }
    }
}
