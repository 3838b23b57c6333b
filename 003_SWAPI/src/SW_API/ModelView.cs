/*
 * Wraps a native model view together with its owning document, passing most properties straight
 * through to the native view. Equality goes through the SldWorks IsSame comparison instead of
 * reference identity, and hashing uses the view's window handle. GetNext walks the document's
 * chain of views, giving each new wrapper the same owner document.
 */
using System;

using SolidWorks.Interop.sldworks;

namespace SW_API
{
    public class ModelView
    {
        internal SolidWorks.Interop.sldworks.ModelView _view;
        ModelDocument _ownerDoc;

        public ModelView(object view, ModelDocument ownerDoc)
        {
            // The view argument is cast with as, so an object of another type leaves _view null;
            // Equals and GetHashCode handle that null case explicitly.
            _view = view as SolidWorks.Interop.sldworks.ModelView;
            _ownerDoc = ownerDoc;
        }

        public override bool Equals(Object obj)
        {
            SolidWorks.Interop.sldworks.ModelView oneView = this._view;
            ModelView other = obj as ModelView;
            SolidWorks.Interop.sldworks.ModelView compareTwo = other != null ? other._view : null;

            // Two wrappers with null views are equal, one null and one non-null are unequal, and
            // otherwise this wrapper's owner document decides via IsSame.
            if ((oneView == null) && (compareTwo == null))
            {
                return true;
            }

            if ((oneView == null) || (compareTwo == null))
            {
                return false;
            }

            return _ownerDoc.SWInstance.IsSame(oneView, compareTwo);
        }

        public override int GetHashCode()
        {
            // Hashes the view's window handle, or returns 0 when no native view is held.
            return _view?.GetViewHWnd().GetHashCode() ?? 0;
        }

        public bool EnableGraphicsUpdate
        {
            set { _view.EnableGraphicsUpdate = value; }
            get { return _view.EnableGraphicsUpdate; }
        }

        public Camera Camera
        {
            set
            {
                // A null Camera clears the native camera; otherwise the wrapper's native camera
                // handle is assigned.
                if (value == null)
                {
                    _view.Camera = null;
                    return;
                }
                _view.Camera = value._camera;
            }
            get
            {
                if (_view.Camera == null) { return null; }

                // Each read builds a new Camera wrapper bound to the owner document's SldWorks
                // instance.
                return new Camera(_view.Camera, _ownerDoc.SWInstance);
            }
        }

        public int FrameWidth
        {
            set { _view.FrameWidth = value; }
            get { return _view.FrameWidth; }
        }

        public int FrameHeight
        {
            set { _view.FrameHeight = value; }
            get { return _view.FrameHeight; }
        }

        public int FrameState
        {
            set { _view.FrameState = value; }
            get { return _view.FrameState; }
        }
        
        public int DisplayMode
        {
            set { _view.DisplayMode = value; }
            get { return _view.DisplayMode; }
        }

        /// window State set and get methods
        /// No. 1 is maximized
        /// No. 2 is minimized
        /// No. 0 is back to normal. 
        public enum swWindowState
        {
            swWindowMaximized = 1,
            swWindowMinimized = 2,
            swWindowNormal = 0,
        }

        public ModelView GetNext()
        {
            dynamic nextView = _view.GetNext();

            // A null next view marks the end of the chain.
            if (nextView == null) 
                return null;

            return new ModelView(nextView, _ownerDoc);
        }

        /// <summary>
        /// Gets the private no interop View instance (might break compatibility)
        /// </summary>
        public object GetInternal()
        {
            return _view;
        }

        /// <summary>
        /// Invalidates the view and redraws it with the current model state
        /// </summary>
        public void GraphicsRedraw()
        {
            _view.GraphicsRedraw(new double[] {});
        }

        /// <summary>
        /// Activates this view
        /// </summary>
        public void Activate()
        {
            _view.Activate();
        }

        /// <summary>
        /// Gets the Microsoft Windows® window handle of the drawing area of the view as a 64 bits integer
        /// </summary>
        public IntPtr GetViewHWndx64()
        {
            // The native 64-bit handle value is wrapped in an IntPtr, whose long constructor
            // throws in a 32-bit process for values beyond the 32-bit range.
            return new IntPtr(_view.GetViewHWndx64());
        }
    }
}
