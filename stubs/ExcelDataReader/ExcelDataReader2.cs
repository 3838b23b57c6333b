// Stand-in for ExcelDataReader 2.x (namespace Excel; only 3.6.0 is served): the 2.x calls the project makes,
// handing the reading on to ExcelDataReader 3.6.0 and filling the DataSet from its reader.
using System;
using System.Data;
using System.IO;

namespace Excel
{
    public interface IExcelDataReader : IDisposable
    {
        bool IsFirstRowAsColumnNames { get; set; }
        DataSet AsDataSet();
    }

    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream) => new Reader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));

        class Reader : IExcelDataReader
        {
            readonly ExcelDataReader.IExcelDataReader _reader;
            public Reader(ExcelDataReader.IExcelDataReader reader) { _reader = reader; }
            public bool IsFirstRowAsColumnNames { get; set; }

            /// <summary>A table per sheet, named after it; the first row gives the column names when asked (empty or repeated names become Column1, ...).</summary>
            public DataSet AsDataSet()
            {
                var set = new DataSet();
                do
                {
                    var table = set.Tables.Add(_reader.Name);
                    for (int i = 0; i < _reader.FieldCount; i++) table.Columns.Add();
                    bool first = IsFirstRowAsColumnNames;
                    while (_reader.Read())
                    {
                        if (first)
                        {
                            for (int i = 0; i < _reader.FieldCount; i++)
                            {
                                string name = Convert.ToString(_reader.GetValue(i));
                                if (name != "" && !table.Columns.Contains(name)) table.Columns[i].ColumnName = name;
                            }
                            first = false;
                            continue;
                        }
                        var row = table.NewRow();
                        for (int i = 0; i < _reader.FieldCount; i++) row[i] = _reader.GetValue(i) ?? DBNull.Value;
                        table.Rows.Add(row);
                    }
                } while (_reader.NextResult());
                return set;
            }

            public void Dispose() => _reader.Dispose();
        }
    }
}
