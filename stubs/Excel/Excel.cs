// Stand-in for Microsoft Excel (Office automation, which can't run here): in-memory workbooks, worksheets and ranges;
// a workbook opened from an .xlsx file is read with ClosedXML.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        /// <summary>
        /// Quit only empties the workbook list in this stub, while Excel's Quit ends the Excel
        /// application itself.
        /// </summary>
        public void Quit() { Workbooks.Close(); }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> List = new List<Workbook>();
        internal Workbooks(Application app) { Application = app; }
        public Application Application { get; }

        public Workbook Add()
        {
            var wb = new Workbook(this);
            wb.Worksheets.Add();
            List.Add(wb);
            return wb;
        }

        /// <summary>Reads every sheet of the .xlsx file; numbers (and dates) become doubles, as Excel's Value2 gives them.</summary>
        public Workbook Open(string Filename)
        {
            var wb = new Workbook(this);
            object active = null;
            using (var xl = new XLWorkbook(Filename))
                foreach (var xs in xl.Worksheets)
                {
                    var ws = wb.Worksheets.Add();
                    if (xs.TabActive) active = ws;
                    foreach (var c in xs.CellsUsed())
                    {
                        var v = c.Value;
                        ws.Set(c.Address.RowNumber, c.Address.ColumnNumber,
                            v.IsBlank ? null : v.IsText ? v.GetText() : v.IsBoolean ? v.GetBoolean() : v.IsUnifiedNumber ? (object)v.GetUnifiedNumber() : v.ToString());
                    }
                }
            wb.ActiveSheet = active ?? wb.Worksheets[1];
            List.Add(wb);
            return wb;
        }

        public void Close() { List.Clear(); }
    }

    public class Workbook
    {
        internal Workbook(Workbooks owner)
        {
            _owner = owner;
            Worksheets = new Sheets(this);
        }
        readonly Workbooks _owner;
        public Application Application => _owner.Application;
        public Sheets Worksheets { get; }
        public object ActiveSheet { get; internal set; }
        /// <summary>
        /// Close only drops the workbook from its Workbooks list here, and nothing is saved;
        /// Excel's Close asks whether to save a changed workbook unless told otherwise.
        /// </summary>
        public void Close() { _owner.List.Remove(this); }
    }

    public class Sheets
    {
        readonly List<Worksheet> _list = new List<Worksheet>();
        internal Sheets(Workbook wb) { _wb = wb; }
        readonly Workbook _wb;
        /// <summary>By 1-based number.</summary>
        public object this[object Index] => _list[Convert.ToInt32(Index) - 1];

        internal Worksheet Add()
        {
            var ws = new Worksheet(_wb);
            _list.Add(ws);
            _wb.ActiveSheet = ws;
            return ws;
        }
    }

    public class Worksheet
    {
        internal const int MaxRow = 1048576, MaxColumn = 16384;
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int, int), object>();

        internal Worksheet(Workbook wb) { Parent = wb; }
        public Workbook Parent { get; }
        public Application Application => Parent.Application;
        public Range Rows => new Range(this, 1, 1, MaxRow, MaxColumn, RangeKind.Rows);
        public Range Columns => new Range(this, 1, 1, MaxRow, MaxColumn, RangeKind.Columns);

        /// <summary>From the first to the last filled row and column (A1 alone when the sheet is empty).</summary>
        public Range UsedRange => Values.Count == 0 ? new Range(this, 1, 1, 1, 1, RangeKind.Cells)
            : new Range(this, Values.Keys.Min(k => k.Row), Values.Keys.Min(k => k.Column), Values.Keys.Max(k => k.Row), Values.Keys.Max(k => k.Column), RangeKind.Cells);

        internal void Set(int row, int column, object value)
        {
            if (value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal) value = c.ToDouble(null);
            if (value == null) Values.Remove((row, column));
            else Values[(row, column)] = value;
        }
    }

    internal enum RangeKind { Cells, Rows, Columns }

    public enum XlLookAt { xlWhole = 1 }

    /// <summary>A rectangle of cells; indexes are 1-based and relative to its top left cell.</summary>
    public class Range
    {
        readonly int _r1, _c1, _r2, _c2;
        readonly RangeKind _kind;

        internal Range(Worksheet ws, int r1, int c1, int r2, int c2, RangeKind kind)
        {
            Worksheet = ws; _r1 = r1; _c1 = c1; _r2 = r2; _c2 = c2; _kind = kind;
        }

        public Worksheet Worksheet { get; }
        public int Row => _r1;
        public int Column => _c1;
        public Range Rows => new Range(Worksheet, _r1, _c1, _r2, _c2, RangeKind.Rows);
        public Range Columns => new Range(Worksheet, _r1, _c1, _r2, _c2, RangeKind.Columns);
        public int Count => _kind == RangeKind.Rows ? _r2 - _r1 + 1 : _kind == RangeKind.Columns ? _c2 - _c1 + 1 : (_r2 - _r1 + 1) * (_c2 - _c1 + 1);

        /// <summary>The n-th row of Rows, column of Columns, or cell (row by row) of a cell range.</summary>
        public object this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index) - 1;
                if (_kind == RangeKind.Rows) return new Range(Worksheet, _r1 + i, _c1, _r1 + i, _c2, RangeKind.Cells);
                if (_kind == RangeKind.Columns) return new Range(Worksheet, _r1, _c1 + i, _r2, _c1 + i, RangeKind.Cells);
                int w = _c2 - _c1 + 1, r = _r1 + i / w, c = _c1 + i % w;
                return new Range(Worksheet, r, c, r, c, RangeKind.Cells);
            }
        }

        /// <summary>The value of the (top left) cell; setting fills every cell.</summary>
        public object Value2
        {
            // Only the top left cell is read here; for a range of several cells, Excel's Value2
            // returns a 1-based two-dimensional array of all the values.
            get => Worksheet.Values.TryGetValue((_r1, _c1), out var v) ? v : null;
            set
            {
                // An array given here is stored whole in every cell, while Excel spreads an array
                // over the range, one element per cell.
                for (int r = _r1; r <= _r2; r++)
                    for (int c = _c1; c <= _c2; c++)
                        Worksheet.Set(r, c, value);
            }
        }

        /// <summary>First cell (row by row) whose text equals What (LookAt xlWhole) or, as Excel does by default, holds it,
        /// ignoring case; null when none.</summary>
        public Range Find(object What, object LookAt = null)
        {
            string text = Convert.ToString(What);
            var hit = Worksheet.Values.Where(kv => Contains(kv.Key) && (Equals(LookAt, XlLookAt.xlWhole)
                    ? string.Equals(Convert.ToString(kv.Value), text, StringComparison.OrdinalIgnoreCase)
                    : Convert.ToString(kv.Value).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .Select(kv => kv.Key).OrderBy(k => k.Row).ThenBy(k => k.Column).ToList();
            // Here the top left cell is searched first and an omitted LookAt means a part match,
            // while Excel starts after the top left cell and reaches it last, and it takes an
            // omitted LookAt from its previous Find.
            return hit.Count == 0 ? null : new Range(Worksheet, hit[0].Row, hit[0].Column, hit[0].Row, hit[0].Column, RangeKind.Cells);
        }

        bool Contains((int Row, int Column) k) => k.Row >= _r1 && k.Row <= _r2 && k.Column >= _c1 && k.Column <= _c2;
    }
}
