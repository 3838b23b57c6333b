/*
 * Reads an Excel workbook into a DataSet when constructed, then offers the non-empty header-row
 * values of its List1 sheet as parameter keys. The workbook is read from a temporary copy, and
 * that copy is deleted even if reading fails.
 */
using Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using SystemEx;

namespace SW_API
{

    public class ExternalDesignTable: IDisposable
    {
        private string _path;
        private string _tempPath;
        DataSet _dataSet = new DataSet("DesignTable");
        public ExternalDesignTable(string path)
        {
            _path = path;

            // A missing file fails at once, before any temporary file is created.
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException(_path);
            }
            _tempPath = Path.GetTempFileName();
            _path.SafeCopyTo(_tempPath, true);
            // Resets attributes on the copy, such as a read-only flag carried over from the
            // source, before it is opened and later deleted.
            File.SetAttributes(_tempPath, FileAttributes.Normal);
            try
            {
                using (var stream = File.Open(_tempPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                    {
                        // The first sheet row becomes column names, so Rows[0] below is the second
                        // sheet row.
                        excelReader.IsFirstRowAsColumnNames = true;
                        _dataSet = excelReader.AsDataSet();
                    }
                }
            }
            finally
            {
                File.Delete(_tempPath);
            }
        }

        public void Dispose()
        {
            
        }

        public IEnumerable<string> GetParameterKeys()
        {
            var table = _dataSet.Tables["List1"];
            var row = table.Rows[0];
            // Cells that are empty or null-text are dropped; the query is lazy and runs each time
            // it is enumerated.
            var keys = from i in row.ItemArray.AsEnumerable()
                       where !string.IsNullOrEmpty(i.ToString())
                       select i.ToString();
            return keys;
        }
    }
}
