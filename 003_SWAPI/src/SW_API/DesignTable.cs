using System.Collections.Generic;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    /// <summary>
    /// The design table of a document.
    /// </summary>
    public class DesignTable
    {
        internal SolidWorks.Interop.sldworks.DesignTable _designTable;

        internal DesignTable(SolidWorks.Interop.sldworks.DesignTable designTable)
        {
            _designTable = designTable;
        }

        /// <summary>
        /// Opens the table for editing and returns its Excel worksheet.
        /// </summary>
        public object EditTable(bool addRowsOrColumns)
        {
            return _designTable.EditTable2(addRowsOrColumns);
        }

        /// <summary>
        /// Applies the edited table to the document.
        /// </summary>
        public bool UpdateTable()
        {
            return _designTable.UpdateTable((int)swDesignTableUpdateOptions_e.swUpdateDesignTableAll, true);
        }
    }

    /// <summary>
    /// Values of a design table: family (configuration) -> parameter -> value.
    /// </summary>
    public class DesignTableData
    {
        private Dictionary<string, Dictionary<string, object>> _values = new Dictionary<string, Dictionary<string, object>>();

        public void setValue(string family, string paramKey, object value)
        {
            if (!_values.ContainsKey(family))
            {
                _values[family] = new Dictionary<string, object>();
            }
            _values[family][paramKey] = value;
        }

        public object getValue(string family, string paramKey)
        {
            return _values[family][paramKey];
        }
    }

    /// <summary>
    /// The equations of a document.
    /// </summary>
    public class EquationMgr
    {
        internal SolidWorks.Interop.sldworks.EquationMgr _equationMgr;

        internal EquationMgr(SolidWorks.Interop.sldworks.EquationMgr equationMgr)
        {
            _equationMgr = equationMgr;
        }
    }
}
