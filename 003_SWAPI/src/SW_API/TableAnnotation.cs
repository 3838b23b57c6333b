/*
 * Wraps a native table annotation for reading and writing cells, inserting rows and columns, and
 * setting header, column width, character height and border weight. Each wrapper enum is cast to
 * int and passed on, so its values must match the native constants. Header, insert, width and
 * text-format calls turn any exception into SWAPIException with the original as inner exception;
 * cell access and border weight do not.
 */
using SolidWorks.Interop.sldworks;

namespace SW_API
{
    public class TableAnnotation : SWObject
    {
        #region Constructors

        SolidWorks.Interop.sldworks.TableAnnotation _tableAnnotation;

        internal TableAnnotation(SolidWorks.Interop.sldworks.TableAnnotation tableAnnotation)
        {
            _tableAnnotation = tableAnnotation;
        }

        #endregion

        #region Methods

        public string GetText(int row, int column)
        {
            return _tableAnnotation[row, column];
        }

        public void SetText(int row, int column, string text)
        {
            ((ITableAnnotation)_tableAnnotation)[row, column] = text;
        }

        public bool SetHeader(TableHeaderPosition headerPosition, int linesCount)
        {
            try
            {
                return _tableAnnotation.SetHeader((int)headerPosition, linesCount);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        public bool InsertRow(TableItemInsertPosition where, int index)
        {
            try
            {
                return _tableAnnotation.InsertRow((int)where, index);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        public bool InsertColumn(TableItemInsertPosition where, int index, string columnName, InsertTableColumnWidthStyle widthStyle)
        {
            try
            {
                return _tableAnnotation.InsertColumn2((int)where, index, columnName, (int)widthStyle);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        public double SetColumnWidth(int index, double width, TableRowColSizeChangeBehavior options)
        {
            try
            {
                // Returns the native result as is, with no check on it.
                return _tableAnnotation.SetColumnWidth(index, width, (int)options);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        public bool SetCharHeight(double charHeight)
        {
            try
            {
                // Reads the current format, changes only the height and writes it back, so font
                // and other format settings are kept; false is passed as the first argument to
                // SetTextFormat.
                var format = _tableAnnotation.GetTextFormat();
                format.CharHeight = charHeight;
                return _tableAnnotation.SetTextFormat(false, format);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        public void SetBorderLineWeight(LineWeights lineWeight)
        {
            _tableAnnotation.BorderLineWeight = (int)lineWeight;
        }
        #endregion
    }
}
