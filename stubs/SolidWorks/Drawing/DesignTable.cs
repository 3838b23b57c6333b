// Stand-in for SolidWorks (a CAD system that can't run here): a document's design table.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>A table whose title row holds the parameter names (cell 0,0 is reserved) and which has a row per configuration
    /// (its name in column 0). Entries are indexed from 0; the rows and columns counted exclude the title row and name column.</summary>
    public class DesignTable
    {
        internal readonly List<List<object>> Rows = new List<List<object>>();
        internal ModelDoc2 Doc;
        Microsoft.Office.Interop.Excel.Worksheet _sheet;
        bool _attached;

        internal DesignTable(ModelDoc2 doc, string[] parameters)
        {
            Doc = doc;
            Rows.Add(new List<object> { null }.Concat(parameters).ToList());
        }

        /// <summary>Adds the row of a configuration.</summary>
        internal void AddRow(string configuration, params object[] values)
        {
            var row = new List<object> { configuration };
            row.AddRange(values);
            Rows.Add(row);
        }

        public bool AutoAddNewConfigs { get; set; }
        public bool AutoAddNewParams { get; set; }

        public string GetTitle() => "Design Table for: " + Doc.GetTitle();
        public bool Attach() => _attached = true;
        public void Detach() => _attached = false;
        public bool IsActive() => _attached;
        public int GetTotalRowCount() => Rows.Count - 1;
        public int GetTotalColumnCount() => Rows[0].Count - 1;

        public object GetEntryValue(int row, int column) => row < Rows.Count && column < Rows[row].Count ? Rows[row][column] : null;
        public string GetEntryText(int row, int column) => Convert.ToString(GetEntryValue(row, column), System.Globalization.CultureInfo.InvariantCulture) ?? "";

        /// <summary>Writes the title line, then the table, to sheet "List1" of an .xlsx file.</summary>
        public bool SaveAsExcelFile(string path)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("List1");
                sheet.Cell(1, 1).Value = GetTitle();
                for (int r = 0; r < Rows.Count; r++)
                    for (int c = 0; c < Rows[r].Count; c++)
                        sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(Rows[r][c]);
                workbook.SaveAs(path);
            }
            return true;
        }

        /// <summary>Opens the table in an Excel worksheet as SaveAsExcelFile lays it out: the title line, the parameter names,
        /// then a row per configuration.</summary>
        public object EditTable2(bool addRowsOrColumns)
        {
            // This stub ignores addRowsOrColumns. In SolidWorks, true lets rows and columns added
            // in Excel become new configurations and parameters.
            var workbook = new Microsoft.Office.Interop.Excel.Application().Workbooks.Add();
            _sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
            _sheet.Set(1, 1, GetTitle());
            for (int r = 0; r < Rows.Count; r++)
                for (int c = 0; c < Rows[r].Count; c++)
                    _sheet.Set(r + 2, c + 1, Rows[r][c]);
            return _sheet;
        }

        /// <summary>Takes the edited worksheet back into the table (and closes it).</summary>
        public bool UpdateTable(int options, bool closeExcel)
        {
            if (_sheet == null) return false;
            int rows = _sheet.Values.Keys.Max(k => k.Row), columns = _sheet.Values.Keys.Max(k => k.Column);
            Rows.Clear();
            for (int r = 2; r <= rows; r++)
                Rows.Add(Enumerable.Range(1, columns).Select(c => _sheet.Values.TryGetValue((r, c), out var v) ? v : null).ToList());
            if (closeExcel)
            {
                _sheet.Parent.Close();
                _sheet = null;
            }
            Doc.Changed();
            return true;
        }
    }
}
