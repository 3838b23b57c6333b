using System;
using SolidWorks.Interop.sldworks;

namespace SW_API
{
    /// <summary>
    /// Wraps the sketch manager of one document and tracks the active sketch itself, because the
    /// model-space methods map their points through that sketch's transform.
    /// </summary>
    public class SketchManager : SWObject
    {
        internal SolidWorks.Interop.sldworks.SketchManager _sketchManager;
        private ModelDocument _document;
        private Sketch _activeSketch;

        internal SketchManager(SolidWorks.Interop.sldworks.SketchManager sketchManager, ModelDocument document)
        {
            this._sketchManager = sketchManager;
            this._document = document;

            // Only drawings get an active sketch here. For other documents it stays null until
            // Create2DSketch or Create3DSketch, and every method that uses ActiveSketch before
            // then fails with a SWAPIException.
            if (_document.IsDrawing)
            {
                _activeSketch = new Sketch(_sketchManager.ActiveSketch, document);
            }

            //Default: ON
            AddToDB = true;
        }

        /// <summary>
        /// Returns this sketch's document.
        /// </summary>
        public ModelDocument Document
        {
            get
            {
                return _document;
            }
        }

        /// <summary>
        /// Returns the sketch that is currently being edited.
        /// </summary>
        public Sketch ActiveSketch
        {
            get
            {
                return _activeSketch;
            }
        }

        /// <summary>
        /// AddToDB gets or sets whether geometry can be added to a sketch.
        /// </summary>
        public bool AddToDB
        {
            get
            {
                return _sketchManager.AddToDB;
            }
            set
            {
                _sketchManager.AddToDB = value;
            }
        }

        /// <summary>
        /// Displays geometry as it is being added to the sketch.
        /// </summary>
        public bool DisplayWhenAdded
        {
            get
            {
                return _sketchManager.DisplayWhenAdded;
            }
            set
            {
                _sketchManager.DisplayWhenAdded = value;
            }
        }

        /// <summary>
        /// Creates a sketch in 2D at given reference plane.
        /// </summary>
        /// <param name="plane">refPlane where sketch will be created.</param>
        /// <returns>2D sketch object</returns>
        public Sketch Create2DSketch(RefPlane plane)
        {
            try
            {
                // The plane is selected, replacing any prior selection, so that the sketch insert
                // that follows picks it up as the sketch plane.
                plane.Select(false, 0);
                _activeSketch = new Sketch(_sketchManager.SW_InsertSketch(), plane, _document);

                return _activeSketch;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Create2DSketch failed!", ex);
            }
        }

        /// <summary>
        /// Closes active 2D sketch.
        /// </summary>
        public void Close2DSketch()
        {
            try
            {
                // The sketch is closed before the active sketch is cleared. If closing throws,
                // ActiveSketch still points at the old sketch. If the rebuild throws, it is
                // already cleared.
                _sketchManager.SW_CloseSketch();
                _activeSketch = null;
                _document.Rebuild();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Close2DSketch failed!", ex);
            }
        }

        /// <summary>
        /// Creates sketch in 3D space.
        /// </summary>
        /// <returns>3d sketch object</returns>
        public Sketch Create3DSketch()
        {
            try
            {
                // A 3D sketch has no reference plane, so null is passed in its place.
                _activeSketch = new Sketch(_sketchManager.SW_Insert3DSketch(), null, _document);

                return _activeSketch;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Create3DSketch failed!", ex);
            }
        }

        /// <summary>
        /// Closes 3D sketch.
        /// </summary>
        public void Close3DSketch()
        {
            try
            {
                _sketchManager.SW_Close3DSketch();
                _activeSketch = null;
                _document.Rebuild();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Close3DSketch failed!", ex);
            }
        }

        /// <summary>
        /// Create Sketch Point
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public SketchPoint CreatePoint(double x, double y, double z)
        {
            return CreatePoint(new SystemEx.Vector3(x, y, z));
        }

        /// <summary>
        /// Create a Sketch point.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public SketchPoint CreatePoint(SystemEx.Vector3 point)
        {
            try
            {
                // The point is given in model coordinates and mapped into the active sketch's
                // space before creation.
                SystemEx.Vector3 skPoint = ActiveSketch.ModelToSketchTransform.MultiplyVector3(point);
                return new SketchPoint(_sketchManager.SW_CreatePoint(skPoint), ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePoint failed!", ex);
            }
        }

        /// <summary>
        /// Create a point in a view on a drawing.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public SketchPoint CreatePointInView(SystemEx.Vector3 point, DrawingView view)
        {
            try
            {
                // The point is mapped in two steps, model to view and then view to the view's
                // sketch. The steps must run in this order. The result belongs to the view's
                // sketch, not to ActiveSketch.
                Sketch viewSketch = view.GetSketch();
                SystemEx.Vector3 tempVec = view.ModelToViewTransform.MultiplyVector3(point);

                tempVec = viewSketch.ModelToSketchTransform.MultiplyVector3(tempVec);

                return new SketchPoint(_sketchManager.SW_CreatePoint(tempVec), viewSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePoint failed!", ex);
            }
        }

        /// <summary>
        /// Get the view coords from the point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public SystemEx.Vector3 ToViewCoordinates(SystemEx.Vector3 point, DrawingView view)
        {
            // Same mapping as CreatePointInView, but nothing is created. Errors here are not
            // wrapped in SWAPIException.
            Sketch viewSketch = view.GetSketch();
            SystemEx.Vector3 tempVec = view.ModelToViewTransform.MultiplyVector3(point);

            tempVec = viewSketch.ModelToSketchTransform.MultiplyVector3(tempVec);

            return tempVec;
        }

        /// <summary>
        /// Creates a sketchPoint in a drawing.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        internal SketchPoint CreatePointInDrawing(SystemEx.Vector3 point)
        {
            try
            {
                // Drawing variants take coordinates already in sketch space and apply no
                // transform.
                return new SketchPoint(_sketchManager.SW_CreatePoint(point), ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePointInDrawing failed!", ex);
            }
        }

        /// <summary>
        /// Creates a coincidence constraint between origin and a point in 3D.
        /// </summary>
        /// <returns>True if successful.</returns>
        public bool CreateCoincident3DSketchPlane()
        {
            try
            {
                // All three constraint arguments are coincident.
                return _sketchManager.SW_CreateSketchPlane(SolidWorks.Interop.swconst.swConstraintType_e.swConstraintType_COINCIDENT, SolidWorks.Interop.swconst.swConstraintType_e.swConstraintType_COINCIDENT, SolidWorks.Interop.swconst.swConstraintType_e.swConstraintType_COINCIDENT);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCoincident3DSketchPlane failed!", ex);
            }
        }

        /// <summary>
        /// Creates a straight line segment entity from the two end points of the line.
        /// </summary>
        /// <param name="x1">x of first point</param>
        /// <param name="x2">y of first point</param>
        /// <param name="x3">z of first point</param>
        /// <param name="y1">x of second point</param>
        /// <param name="y2">y of second point</param>
        /// <param name="y3">z of second point</param>
        /// <param name="transform"> transform model to sketch or not</param>
        /// <returns>SketchLine</returns>
        public SketchLine CreateLine(double x1, double x2, double x3, double y1, double y2, double y3, bool transform = false)
        {
            // With the default transform of false, both points are passed to the sketch unchanged,
            // as sketch coordinates.
            return this.CreateLine(new SystemEx.Vector3(x1, x2, x3), new SystemEx.Vector3(y1, y2, y3), transform);
        }

        /// <summary>
        /// Creates a straight line segment entity from the two end points of the line.
        /// </summary>
        /// <param name="startPoint">first point</param>
        /// <param name="endPoint">second point</param>
        /// <param name="transform">transform model to sketch or not</param>
        /// <returns>SketchLine</returns>
        public SketchLine CreateLine(SystemEx.Vector3 startPoint, SystemEx.Vector3 endPoint, bool transform)
        {
            try
            {
                // Both end points go through the active sketch's model-to-sketch transform. If the
                // result is not a MathPoint, the cast gives null and the following call fails,
                // which surfaces as a SWAPIException.
                if (transform)
                {
                    var start = _document.MathUtility.ToMathPointSafe(startPoint);
                    var end = _document.MathUtility.ToMathPointSafe(endPoint);
                    var sPoint = start.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                    var ePoint = end.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                    var lineTemp = _sketchManager.SW_CreateLine(sPoint.ToVector3(), ePoint.ToVector3());
                    return new SketchLine(lineTemp, ActiveSketch);
                }
                else
                {
                    var lineTemp = _sketchManager.SW_CreateLine(startPoint, endPoint);
                    return new SketchLine(lineTemp, ActiveSketch);
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateLine failed!", ex);
            }
        }

        /// <summary>
        /// Creates a straight line segment entity from the two end points of the line.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        internal SketchLine CreateLineInDrawing(SystemEx.Vector3 startPoint, SystemEx.Vector3 endPoint)
        {
            try
            {
                var lineTemp = _sketchManager.SW_CreateLine(startPoint, endPoint);
                return new SketchLine(lineTemp, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateLineInDrawing failed!", ex);
            }
        }

        /// <summary>
        /// Creates a centerline entity from two center points.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public SketchLine CreateCenterLine(SystemEx.Vector3 startPoint, SystemEx.Vector3 endPoint)
        {
            // Unlike CreateLine, there is no flag here: both points are always treated as model
            // coordinates and transformed.
            try
            {
                var startTemp = _document.MathUtility.ToMathPointSafe(startPoint);
                var endTemp = _document.MathUtility.ToMathPointSafe(endPoint);
                var sPoint = startTemp.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var ePoint = endTemp.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skLine =_sketchManager.SW_CreateCenterLine(sPoint.ToVector3(), ePoint.ToVector3());

                return new SketchLine(skLine, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCenterLine failed!", ex);
            }


        }

        internal SketchLine CreateCenterLineInDrawing(SystemEx.Vector3 startPoint, SystemEx.Vector3 endPoint)
        {
            try
            {
                var skLine = _sketchManager.SW_CreateCenterLine(startPoint, endPoint);

                return new SketchLine(skLine, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCenterLineInDrawing failed!", ex);
            }


        }

        /// <summary>
        /// Creates a circular sketch arc with given radius at given center point.
        /// </summary>
        /// <param name="center3d"></param>
        /// <param name="radius"></param>
        /// <returns>SketchArc</returns>
        public SketchArc CreateCircleByRadius(SystemEx.Vector3 center3d, double radius)
        {
            try
            {
                // Only the center is transformed. The radius is passed on unchanged.
                var temp3DPoint = _document.MathUtility.ToMathPointSafe(center3d);
                var skPoint = temp3DPoint.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skCircle = _sketchManager.SW_CreateCircleByRadius(skPoint.ToVector3(), radius);

                return new SketchArc(skCircle, ActiveSketch);
            }
            catch (Exception ex)
            {
                // This failure carries the generic function-failed message rather than a
                // method-specific one like the other methods.
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal SketchArc CreateCircleByRadiusInDrawing(SystemEx.Vector3 center3d, double radius)
        {
            try
            {
                var skCircle = _sketchManager.SW_CreateCircleByRadius(center3d, radius);

                return new SketchArc(skCircle, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCircleByRadiusInDrawing failed!", ex);
            }
        }

        /// <summary>
        /// Creates a circular sketch arc in 2D only.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="circlePoint"></param>
        /// <returns>SketchArc</returns>
        public SketchArc CreateCircle(SystemEx.Vector3 center, SystemEx.Vector3 circlePoint)
        {
            // Both the center and the point on the circle are mapped from model into sketch
            // coordinates, so callers pass model-space values.
            try
            {
                var tempCenter = _document.MathUtility.ToMathPointSafe(center);
                var tempCircle = _document.MathUtility.ToMathPointSafe(circlePoint);
                var skCenter = tempCenter.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skCircle = tempCircle.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;

                //get the points according to an active sketch

                var circleArc = _sketchManager.SW_CreateCircle(skCenter.ToVector3(), skCircle.ToVector3());
                return new SketchArc(circleArc, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCircleIn2D failed!", ex);
            }
        }

        internal SketchArc CreateCircleInDrawing(SystemEx.Vector3 center, SystemEx.Vector3 circlePoint)
        {
            try
            {
                var circleArc = _sketchManager.SW_CreateCircle(center, circlePoint);
                return new SketchArc(circleArc, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateCircleInDrawing failed!", ex);
            }
        }

        /// <summary>
        /// Creates a sketch arc from three 3D points.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public SketchArc CreateArc(SystemEx.Vector3 center, SystemEx.Vector3 start, SystemEx.Vector3 end, System.Int16 direction)
        {

            try
            {
                //For the create circle point we need to project the points to the plane the sketch is on
                var tempCenter = _document.MathUtility.ToMathPointSafe(center);
                var tempStart = _document.MathUtility.ToMathPointSafe(start);
                var tempEnd = _document.MathUtility.ToMathPointSafe(end);
                var skCenter = tempCenter.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skStart = tempStart.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skEnd = tempEnd.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;

                // The direction value is passed through unchanged to the underlying call.
                var arc = _sketchManager.SW_CreateArc(skCenter.ToVector3(), skStart.ToVector3(), skEnd.ToVector3(), direction);

                return new SketchArc(arc, ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateArc failed!", ex);
            }
        }

        /// <summary>
        /// Creates a circular sketch arc using 3D points.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns>SketchArc</returns>
        public SketchArc CreatePerimeterCircle(SystemEx.Vector3 p1, SystemEx.Vector3 p2, SystemEx.Vector3 p3)
        {
            // All three points are mapped from model into sketch coordinates before the circle is
            // built through them.
            try
            {
                //For the create circle point we need to project the points to the plane the sketch is on
                var temp1 = _document.MathUtility.ToMathPointSafe(p1);
                var temp2 = _document.MathUtility.ToMathPointSafe(p2);
                var temp3 = _document.MathUtility.ToMathPointSafe(p3);
                var skP1 = temp1.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skP2 = temp2.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;
                var skP3 = temp3.MultiplyTransform(ActiveSketch.ModelToSketchTransform._mathTransform) as SolidWorks.Interop.sldworks.MathPoint;

                // The arc is attached to ActiveSketch as it is at this moment, so a later
                // Create2DSketch or Create3DSketch does not change which sketch it reports.
                return new SketchArc(_sketchManager.SW_CreatePerimeterCircle(skP1.ToVector3(), skP2.ToVector3(), skP3.ToVector3()), ActiveSketch);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreatePerimeterCircleIn3D failed!", ex);
            }
        }
    }
}
