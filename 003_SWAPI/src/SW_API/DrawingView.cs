/*
 * Wraps a native drawing view together with its drawing document. Selection goes through the
 * drawing document, and the transform and sketch read here are wrapped with that document.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    /// <summary>
    /// A view on a drawing sheet.
    /// </summary>
    public class DrawingView : SWObject
    {
        internal View _view;
        internal DrawingDocument _drawingDoc;

        internal DrawingView(object view, DrawingDocument drawingDoc)
        {
            // A direct cast, so an object that is not a View throws InvalidCastException here.
            _view = (View)view;
            _drawingDoc = drawingDoc;
        }

        public string Name
        {
            get { return _view.Name; }
            set { _view.Name = value; }
        }

        public string ReferencedConfiguration
        {
            get { return _view.ReferencedConfiguration; }
            set { _view.ReferencedConfiguration = value; }
        }

        public string ReferencedDocument => _view.GetReferencedModelName();

        public swDrawingViewTypes_e Type => (swDrawingViewTypes_e)_view.Type;

        /// <summary>
        /// Builds a new MathTransform on every read.
        /// </summary>
        public MathTransform ModelToViewTransform => new MathTransform(_view.ModelToViewTransform, _drawingDoc.SWInstance);

        public bool SetDisplayMode(ViewDisplayMode mode)
        {
            // The first argument is true only for the DEFAULT mode; the mode's int value is passed
            // as the display mode.
            return _view.SetDisplayMode3(mode == ViewDisplayMode.DEFAULT, (int)mode, false, false);
        }

        public DrawingView GetNext()
        {
            return this.SW_GetNextView();
        }

        public bool Select(bool append)
        {
            // The view is selected by its drawing document; append keeps the existing selection.
            return _drawingDoc.SelectView(this, append);
        }

        public Sketch GetSketch()
        {
            // The sketch wrapper gets no component, and a native sketch of another type becomes
            // null through the as cast.
            return new Sketch(_view.GetSketch() as SolidWorks.Interop.sldworks.Sketch, null, _drawingDoc);
        }
    }
}
