/*
 * Wraps SolidWorks interop math, reference-plane, selection and sketch objects so that callers
 * work with SW_API types, while each wrapper keeps the native COM object in a field and forwards
 * calls to it. Many wrapper methods catch any exception from the native call and rethrow it as an
 * SWAPIException, keeping the original as the inner exception. Sketch arcs and lines turn their
 * sketch-space points into model-space coordinates through MathUtility.ToGlobalPoint. RefPlane
 * reads and caches its corner points and normal when it is constructed.
 */
using System;
using System.Linq;
using SWinterop = SolidWorks.Interop.sldworks;
using SWconst = SolidWorks.Interop.swconst;
using NLog;

using PG.Math;
using SystemEx;
using System.Runtime.InteropServices.ComTypes;
using SolidWorks.Interop.sldworks;

namespace SW_API
{
    #region Auxillary Classes

    public class MathPoint : SWObject
    {
        internal SWinterop.MathPoint _mathPoint;

        internal MathPoint(SWinterop.MathPoint mathPoint)
        {
            _mathPoint = mathPoint;
        }

        public double[] ArrayData => _mathPoint.ArrayData;
        /// <summary>
        /// ArrayData is read again on each of the three index accesses, so each access goes back to
        /// the native point; it needs at least three entries.
        /// </summary>
        public Vector3 Point => new Vector3(ArrayData[0], ArrayData[1], ArrayData[2]);
        
        public MathPoint MultiplyTransform(MathTransform mt)
        {
            try
            {
                // Any failure, including one from the extension call, surfaces as an
                // SWAPIException, and the original exception is kept as the inner exception.
                var mathPoint = SWExtension.SW_MultiplyTransform(_mathPoint, mt);
                return new MathPoint(mathPoint);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("multiplyTransform failed!", ex);
            }
        }

        public Vector3 ToVector3()
        {
            return _mathPoint.ToVector3();
        }
    }

    /// <summary>
    /// Keeps the SldWorks instance so that MultiplyVector3 can reach its MathUtility to build
    /// native points, and so that Inverse can hand the same instance to the new wrapper.
    /// </summary>
    public class MathTransform : SWObject
    {
        internal SWinterop.MathTransform _mathTransform;
        internal SldWorks _sldWorks;

        internal MathTransform(SWinterop.MathTransform mathTransform, SldWorks instance)
        {
            _sldWorks = instance;
            _mathTransform = mathTransform;
        }

        public MathTransform Inverse()
        {
            return new MathTransform((SWinterop.MathTransform)_mathTransform.Inverse(), _sldWorks);
        }

        /// <summary>
        /// The vector is turned into a native MathPoint rather than a MathVector, so the transform
        /// acts on it as a point and its translation is applied as well as its rotation.
        /// </summary>
        public Vector3 MultiplyVector3(Vector3 vec3)
        {
            var mpoint = _sldWorks.MathUtility.ToMathPointSafe(vec3);
            SWinterop.MathPoint mpoint2 = (SWinterop.MathPoint)mpoint.MultiplyTransform(_mathTransform);

            return mpoint2.ToVector3();
        }

        public override string ToString()
        {
            // Needs at least 16 entries in ArrayData, or indexing throws. The first three lines
            // print entries 0–2, 3–5 and 6–8, each followed by entry 12, 13 or 14. The last line
            // prints entries 9–11 followed by 15, giving a 4x4 grid with entries 9–11 in the
            // bottom row.
            double[] arrData = _mathTransform.ArrayData;
            return $"{arrData[0]},{arrData[1]},{arrData[2]},{arrData[12]}\r\n" +
                   $"{arrData[3]},{arrData[4]},{arrData[5]},{arrData[13]}\r\n" +
                   $"{arrData[6]},{arrData[7]},{arrData[8]},{arrData[14]}\r\n" +
                   $"{arrData[9]},{arrData[10]},{arrData[11]},{arrData[15]}\r\n";
        }
    }

    /// <summary>
    /// Builds native points, vectors and transforms and wraps them. It also holds the SldWorks
    /// instance so that every transform it creates can later make points of its own.
    /// </summary>
    public class MathUtility : SWObject
    {
        internal SWinterop.MathUtility _mathUtility;
        private SldWorks _instance;

        internal MathUtility(SWinterop.MathUtility mathUtility, SldWorks instance)
        {
            _instance = instance;
            _mathUtility = mathUtility;
        }

        public MathTransform CreateTransform(double[] transform)
        {
            try
            {
                var mathTransform = _mathUtility.SW_CreateTransform(transform);
                return new MathTransform(mathTransform, _instance);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("createTransform failed!", ex);
            }
        }

        public MathPoint CreatePoint(double[] point)
        {
            try
            {
                var mathPoint = _mathUtility.SW_CreatePoint(point);
                return new MathPoint(mathPoint);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePoint failed!", ex);
            }
        }

        /// <summary>
        /// Delegates to the array overload, so an SWAPIException raised there comes out wrapped a
        /// second time inside another SWAPIException.
        /// </summary>
        public MathPoint CreatePoint(Vector3 point)
        {
            try
            {
                return this.CreatePoint(point.ToArray());
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePoint failed!", ex);
            }
        }

        public MathVector CreateVector(double[] vector)
        {
            try
            {
                SWinterop.MathVector mathVec = (SWinterop.MathVector)_mathUtility.CreateVector(vector);
                return new MathVector(mathVec);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePoint failed!", ex);
            }
        }

        /// <summary>
        /// Takes the sketch point's coordinates as they are, in sketch space. A null result from
        /// the native utility becomes an exception, so callers never get a null point.
        /// </summary>
        internal SWinterop.MathPoint ToMathPointSafe(SWinterop.SketchPoint skPoint)
        {
            var res = _mathUtility.CreatePoint(skPoint.ToDoubleArray());
            if (res == null)
            {
                throw new SWAPIException("Math point returned null from math utility!");
            }
            return (SWinterop.MathPoint)res;
        }

        /// <summary>
        /// Builds a point from the sketch coordinates and multiplies it by the owning sketch's
        /// inverse model-to-sketch transform, which gives model coordinates. For a sketch whose
        /// axes line up with the model and whose origin sits at z = 0.01, sketch point (0.02, 0, 0)
        /// comes out as (0.02, 0, 0.01). If the product is not a MathPoint, the `as` cast yields
        /// null and ToVector3 fails.
        /// </summary>
        internal Vector3 ToGlobalPoint(SWinterop.SketchPoint skPoint)
        {
            var mPoint = ToMathPointSafe(skPoint);
            var global = mPoint.MultiplyTransform(skPoint.SketchSafe().InverseModelToSketchTransformSafe()) as SWinterop.MathPoint;
            return global.ToVector3();
        }

        internal SWinterop.MathPoint ToMathPointSafe(Vector3 point)
        {
            var res = _mathUtility.CreatePoint(point.ToArr3());
            if (res == null)
            {
                throw new SWAPIException("Math point returned null from ToMathPointSafe!");
            }
            return (SWinterop.MathPoint)res;
        }
    }

    public class RefPlane : Feature
    {
        internal SWinterop.RefPlane _refPlane;
        private MathPoint[] _cornerPoints;
        /// <summary>
        /// A zero vector marks the normal as not yet computed, which is why the field starts at (0,
        /// 0, 0).
        /// </summary>
        private Vector3 _normalVector = new Vector3(0, 0, 0);
        public static Vector3 TopPlaneNormal = new Vector3(0, 0, 1);
        public static Vector3 FrontPlaneNormal = new Vector3(0, 1, 0);
        public static Vector3 RightPlaneNormal = new Vector3(1, 0, 0);
        /// <summary>
        /// User is -1, which keeps it apart from the three default planes, numbered 0 to 2.
        /// </summary>
        public enum SystemPlaneType
        {
            User = -1,
            Top = 0,
            Front = 1,
            Right = 2
        }

        #region Overrides

        internal RefPlane(SWinterop.RefPlane refPlane, SldWorks swInstance) : base(refPlane as SWinterop.Feature, swInstance)
        {
            this._refPlane = refPlane;
            // CornerPoints must be filled before Normal, because the Normal getter reads the
            // corner points. Both getters cache their results, so these two calls fill both caches
            // at construction.
            this._cornerPoints = CornerPoints; 
            this._normalVector = Normal;
        }
        #endregion

        public MathPoint[] CornerPoints
        {
            get
            {
                if (_cornerPoints != null)
                {
                    return _cornerPoints;
                }

                // Assumes the native array holds at least four entries. An entry that is not a
                // MathPoint gets wrapped as null by the `as` cast.
                var arr = _refPlane.CornerPoints as object[];
                _cornerPoints = new MathPoint[4];
                _cornerPoints[0] = new MathPoint(arr[0] as SWinterop.MathPoint);
                _cornerPoints[1] = new MathPoint(arr[1] as SWinterop.MathPoint);
                _cornerPoints[2] = new MathPoint(arr[2] as SWinterop.MathPoint);
                _cornerPoints[3] = new MathPoint(arr[3] as SWinterop.MathPoint);
  
                return _cornerPoints;
             }
        }

        public Vector3 Normal
        {
            get
            {
                // Because zero is the "not computed" marker, a plane whose computed normal is zero
                // would be recomputed on every read.
                if (_normalVector != Vector3.Zero)
                {
                    return _normalVector;
                }

                // Builds a plane through corners 2, 1 and 0 in that order, and takes its normal as
                // the cached value. The order of the three points sets the direction the normal
                // points.
                var plane = Plane.Through(CornerPoints[2].Point, CornerPoints[1].Point, CornerPoints[0].Point);
                _normalVector = plane.Normal;
                return _normalVector;
            }
        }
    }

    /// <summary>
    /// Thin pass-through over native select data. Every property reads or writes the native object
    /// directly and keeps no copy.
    /// </summary>
    public class SelectData : SWObject
    {
        internal SWinterop.SelectData _selectData;

        internal SelectData(SWinterop.SelectData selectData)
        {
            _selectData = selectData;
        }

        #region Properties
        /// <summary>
        /// The mark is an integer that SolidWorks stores with a selection so that features can tell
        /// groups of selected entities apart.
        /// </summary>
        public int Mark
        {
            get
            {
                return _selectData.Mark;
            }
            set
            {
                _selectData.Mark = value;
            }
        }

        public double X
        {
            get
            {
                return _selectData.X;
            }
            set
            {
                _selectData.X = value;
            }
        }

        public double Y
        {
            get
            {
                return _selectData.Y;
            }
            set
            {
                _selectData.Y = value;
            }
        }
        public double Z
        {
            get
            {
                return _selectData.Z;
            }
            set
            {
                _selectData.Z = value;
            }
        }
        #endregion
    }

    public class SelectionManager : SWObject
    {
        private SWinterop.SelectionMgr _selectionManager;
        protected ModelDocument _document;

        internal SelectionManager(SWinterop.SelectionMgr selectionManager, ModelDocument document)
        {
            _selectionManager = selectionManager;
            _document = document;
        }

        /// <summary>
        /// Suspends the current selection list. Pair it with Resume so that the earlier selections
        /// come back.
        /// </summary>
        public void Suspend()
        {
            _selectionManager.SuspendSelectionList();
        }

        public void Resume()
        {
            _selectionManager.ResumeSelectionList();
        }

        /// <summary>
        /// Counts only the selections carrying the given mark. In the SolidWorks API, a mark of -1
        /// counts selections of every mark.
        /// </summary>
        public int GetSelectedObjectCount(int mark)
        {
            return _selectionManager.GetSelectedObjectCount2(mark);
        }

        /// <summary>
        /// The index is 1-based, as in the SolidWorks selection API, and the object is returned as
        /// the raw native COM object, not a wrapper.
        /// </summary>
        public object GetSelectedObject(int index, int mark)
        {
            return _selectionManager.GetSelectedObject6(index, mark);
        }

        #region Properties
        public ModelDocument Document
        {
            get
            {
                return _document;
            }
        }

        public bool EnableContourSelection
        {
            get
            {
               return _selectionManager.EnableContourSelection;
            }
            set
            {
                _selectionManager.EnableContourSelection = value;
            }
        }
        #endregion

        #region Methods
        public SelectData CreateSelectData()
        {
            try
            {
                return new SelectData(_selectionManager.SW_CreateSelectData());
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateSelectData failed!", ex);
            }
        }

        /// <summary>
        /// Sets the mark on the new select data before returning it, so a selection made with it is
        /// tagged straight away.
        /// </summary>
        public SelectData CreateSelectDataWithMark(int mark)
        {
            try
            {
                var selData = new SelectData(_selectionManager.SW_CreateSelectData());
                selData.Mark = mark;
                return selData;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateSelectDataWithMark failed!", ex);
            }
        }

        /// <summary>
        /// Passes the native entity so that SolidWorks can report the name string, type name and
        /// type code that would reselect that entity by ID.
        /// </summary>
        public bool GetSelectByIdSpecification(Entity entity, out string selectionString, out string objectType, out int type)
        {
            return _selectionManager.GetSelectByIdSpecification(entity.AsNativeObject(), out selectionString, out objectType, out type);
        }

        #endregion
    }

    public class SketchContour : SWObject
    {
        internal SWinterop.SketchContour _contour;
        protected Sketch _sketch;

        internal SketchContour(SWinterop.SketchContour contour, Sketch sketch)
        {
            _contour = contour;
            _sketch = sketch;
        }

        #region Properties
        public Sketch Sketch
        {
            get
            {
                return _sketch;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Forwards the selection to the native contour. Failures are rethrown as SWAPIException.
        /// </summary>
        public override bool Select(bool append, SelectData selectData)
        {
            try
            {
                return _contour.SW_Select(append, selectData);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Select failed!", ex);
            }
        }
        #endregion
    }

    public class SketchArc : SketchSegment
    {
        internal SWinterop.SketchArc _sketchArc;

        internal SketchArc(SWinterop.SketchArc sketchArc, Sketch sketch) : base(sketchArc as SWinterop.SketchSegment, sketch)
        {
            _sketchArc = sketchArc;
            // The unique id joins the sketch name and both parts of _id, converted to strings with
            // no separator between them. For example, sketch "Sketch1" with _id {3, 7} gives
            // "swSketchARC-Sketch1-37".
            _uniqueId = $"swSketchARC-{Sketch.Name}-{Convert.ToString(_id[0]) + Convert.ToString(_id[1])}";
        }

        #region Properties
         
        /// <summary>
        /// Returns the center in sketch coordinates, untransformed. CenterGlobalPoint returns the
        /// same point in model coordinates.
        /// </summary>
        public Vector3 CenterPoint
        {
            get
            {
                var oSketchPoint = _sketchArc.GetCenterPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchArc center point!");
                }
                return oSketchPoint.ToVector3();
            }
        }

        public Vector3 CenterGlobalPoint
        {
            get
            {
                var oSketchPoint = _sketchArc.GetCenterPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchArc center point!");
                }
                // Reaches MathUtility through the model document's SldWorks instance, then applies
                // the sketch-to-model conversion.
                return _sketch._modelDoc.SWInstance.MathUtility.ToGlobalPoint(oSketchPoint);
            }
        }

        public Vector3 StartGlobalPoint
        {
            get
            {
                var oSketchPoint = _sketchArc.GetStartPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchArc start point!");
                }

                // Returns the start point in model coordinates, by way of the sketch's
                // MathUtility.
                return _sketch.MathUtility.ToGlobalPoint(oSketchPoint);
            }
        }

        public Vector3 EndGlobalPoint
        {
            get
            {
                var oSketchPoint = _sketchArc.GetEndPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchArc end point!");
                }

                return _sketch.MathUtility.ToGlobalPoint(oSketchPoint);
            }
        }

        public Vector3 NormalVector
        {
            get
            {
                // A null or non-double[] result from the native call is reported as an exception,
                // never returned.
                var normalVec = _sketchArc.GetNormalVector() as double[];
                if (normalVec == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchArc normal vector!");
                }
                return Ext.ToVector3(normalVec);
            }
        }

        public double Radius
        {
            get
            {
                return _sketchArc.GetRadius();
            }
        }

        /// <summary>
        /// Returns the native rotation-direction code unchanged.
        /// </summary>
        public int RotationDirection
        {
            get
            {
                return _sketchArc.GetRotationDir();
            }
        }
        #endregion
    }

    /// <summary>
    /// Line counterpart of SketchArc. It uses the same id scheme with an "swSketchLINE" prefix and
    /// gives its start and end points in model coordinates.
    /// </summary>
    public class SketchLine : SketchSegment
    {
        internal SWinterop.SketchLine _sketchLine;

        internal SketchLine(SWinterop.SketchLine sketchLine, Sketch sketch) : base(sketchLine as SWinterop.SketchSegment, sketch)
        {
            _sketchLine = sketchLine;
            // For example, sketch "Sketch2" with _id {4, 11} gives "swSketchLINE-Sketch2-411".
            _uniqueId = $"swSketchLINE-{Sketch.Name}-{Convert.ToString(_id[0])+Convert.ToString(_id[1])}";
        }

        public Vector3 StartGlobalPoint
        {
            get
            {
                var oSketchPoint = _sketchLine.GetStartPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchLine start point!");
                }

                return _sketch.MathUtility.ToGlobalPoint(oSketchPoint);
            }
        }

        public Vector3 EndGlobalPoint
        {
            get
            {
                var oSketchPoint = _sketchLine.GetEndPoint2() as SWinterop.SketchPoint;
                if (oSketchPoint == null)
                {
                    throw new SWAPIException("Failed  to retrieve SketchLine end point!");
                }

                // A null end point throws first, so callers never get a converted point from
                // missing data.
                return _sketch.MathUtility.ToGlobalPoint(oSketchPoint);
            }
        }
    }
    #endregion


}
