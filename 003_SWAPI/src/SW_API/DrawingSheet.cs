/*
 * Wraps a native drawing sheet and the drawing document that owns it, exposing its name, its scale
 * as one ratio, and placement of a table anchor either at a sheet corner or at given coordinates.
 * Views is not set by the constructor and stays null until assigned.
 */
using System.Collections.Generic;

namespace SW_API
{
    public class DrawingSheet
    {
        #region Constructors
        internal SolidWorks.Interop.sldworks.Sheet _sheet;
        internal DrawingDocument _drawingDoc;

        public List<DrawingView> Views { get; set; }

        internal DrawingSheet(SolidWorks.Interop.sldworks.Sheet sheet, DrawingDocument drawingDoc)
        {
            _drawingDoc = drawingDoc;
            _sheet = sheet;
        }
        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return _sheet.GetName();
            }
            set
            {
                // A null or empty name is ignored, leaving the sheet name unchanged.
                if (!string.IsNullOrEmpty(value))
                    _sheet.SetName(value);
            }
        }

        public double Scale
        {
            get
            {
                dynamic properties = _sheet.GetProperties2();
                // Scale is elements 2 and 3 of the properties array divided; e.g. 1 and 2 give
                // 0.5.
                return properties[2] / properties[3];
            }
            set
            {
                // The value is written as numerator over a denominator of 1, so setting 0.5 stores
                // 0.5:1 and reads back as 0.5.
                _sheet.SetScale(value, 1, true, true);
            }
        }
        #endregion

        #region Methods
        public void SetTableAnchor(TableAnnotationType tableType, SheetAnchorPoint anchorPoint, double x, double y)
        {
            try
            {

                double width = 0;
                double height = 0;
                // The sheet size is needed because the right and top corners are placed at the
                // sheet width and height.
                _sheet.GetSize(ref width, ref height);

                // Each corner case overwrites the caller's x and y and then jumps to Custom, which
                // places the table; e.g. TopRight on a 0.42 by 0.297 sheet puts it at (0.42,
                // 0.297). Only Custom keeps the given coordinates, and any other value returns
                // without change.
                switch (anchorPoint)
                {
                    case SheetAnchorPoint.TopLeft:
                        x = 0;
                        y = height;
                        goto case SheetAnchorPoint.Custom;

                    case SheetAnchorPoint.TopRight:
                        x = width;
                        y = height;
                        goto case SheetAnchorPoint.Custom;

                    case SheetAnchorPoint.BottomLeft:
                        x = 0;
                        y = 0;
                        goto case SheetAnchorPoint.Custom;

                    case SheetAnchorPoint.BottomRight:
                        x = width;
                        y = 0;
                        goto case SheetAnchorPoint.Custom;

                    case SheetAnchorPoint.Custom:
                        var table = _sheet[(int)tableType];
                        table.Position = new double[] { x, y };
                        return;


                    default: return;
                }

            }
            catch (System.Exception ex)
            {
                // Any failure, including a missing table, surfaces as SWAPIException with the
                // original kept as the inner exception.
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion


    }
}
