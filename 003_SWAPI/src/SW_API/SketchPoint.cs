using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    /// <summary>
    /// SketchPoints are single point entities lying in a parent Sketch. Sketch points are used for
    /// sketch positioning, locating features, and as handles for moving curves and surfaces. The
    /// SketchPoint object supplies information about and actions to perform on SketchPoints.
    /// </summary>
    /// <seealso cref="Sketch"/>
    public class SketchPoint : SWObject
    {

        internal Sketch _sketch;
        internal SolidWorks.Interop.sldworks.SketchPoint _sketchPoint;
        private int[] _id;
        private String _uniqueId;

        internal SketchPoint(global::SolidWorks.Interop.sldworks.SketchPoint sketchPoint, Sketch sketch)
        {
            this._sketchPoint = sketchPoint;
            this._sketch = sketch;
            // GetID must run before the unique id is built, because the id reads its first two
            // entries. If GetID fails, the constructor throws SWAPIException.
            _id = GetID();
            // For a sketch named "Sketch1" and id {3, 7} this gives "swSketchPOINT-Sketch1-3-7".
            _uniqueId = "swSketchPOINT" + "-" + _sketch.Name + "-" + Convert.ToString(_id[0]) + "-" + Convert.ToString(_id[1]);
        }

        /// <summary>
        /// Returns the X component of the point relative to the parent sketch's origin.
        /// </summary>
        public double X
        {
            get
            {
                return _sketchPoint.X;
            }
        }

        /// <summary>
        /// Returns the Y component of the point relative to the parent sketch's origin.
        /// </summary>
        public double Y
        {
            get
            {
                return _sketchPoint.Y;
            }
        }

        /// <summary>
        /// Returns the Z component of the point relative to the parent sketch's origin.
        /// </summary>
        public double Z
        {
            get
            {
                return _sketchPoint.Z;
            }
        }

        /// <summary>
        /// Get the relative Vector3 point and transform it to world space.
        /// </summary>
        public SystemEx.Vector3 PointToGlobal
        {
            get 
            {
                // X, Y and Z stay in sketch space. This maps the same point into model space
                // through the parent sketch's MathUtility.
                return _sketch.MathUtility.ToGlobalPoint(_sketchPoint);
            }
        }

        public int[] GetID()
        {
            try
            {
                return _sketchPoint.SW_GetID();
            }
            catch (Exception ex)
            {
                // Any failure of the interop call reaches callers as SWAPIException, with the
                // cause as its inner exception.
                throw new SWAPIException("GetID failed!", ex);
            }
        }

        public override bool Select(Boolean append, SelectData selectData)
        {
            try
            {
                return _sketchPoint.SW_Select(append, selectData);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException("Select failed!", ex);
            }
        }
    }
}
