using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    public class Sketch : Feature
    {
        internal SolidWorks.Interop.sldworks.Sketch _sketch;
        private RefPlane _sketchPlane;
        internal ModelDocument _modelDoc;

        /// <summary>
        /// Creates a new instance of 2d or 3d Sketch.
        /// </summary>
        /// <param name="sketch">sketch object from sldworks</param>
        /// <param name="sketchPlane">plane the sketch was created in</param>
        /// <param name="modeldoc">parent document</param>
        internal Sketch(global::SolidWorks.Interop.sldworks.Sketch sketch, RefPlane sketchPlane, ModelDocument modeldoc)
            : base(sketch as global::SolidWorks.Interop.sldworks.Feature, modeldoc.SWInstance)
        {
            this._sketch = sketch;
            this._sketchPlane = sketchPlane;
            this._modelDoc = modeldoc;
        }

        /// <summary>
        /// Creates a new instance of 2d or 3d Sketch.
        /// </summary>
        /// <param name="sketch">sketch object from sldworks</param>
        /// <param name="modeldoc">parent document</param>
        internal Sketch(global::SolidWorks.Interop.sldworks.Sketch sketch, ModelDocument modeldoc)
            : base(sketch as global::SolidWorks.Interop.sldworks.Feature, modeldoc.SWInstance)
        {
            this._sketch = sketch;
            this._modelDoc = modeldoc;

            // GetReferenceEntity fills type through the ref argument with the selection type of
            // the object the sketch was created on.
            int type = 0;
            var refObj = _sketch.GetReferenceEntity(ref type);
            // Only datum planes are accepted, so an instance built here always has a sketch plane;
            // any other reference, such as a face, throws.
            if (type == (int)swSelectType_e.swSelDATUMPLANES)
                this._sketchPlane = new RefPlane((dynamic)refObj, modeldoc.SWInstance);
            else
                throw new SWAPIException("Sketch on Face is not yet supported!");
        }

        /// <summary>
        /// Check to see if this Sketch is 3D sketch.
        /// </summary>
        public bool Is3D
        {
            get
            {
                return _sketch.SW_Is3D();
            }
        }

        /// <summary>
        /// Get the SketchPlane.
        /// </summary>
        public RefPlane SketchPlane
        {
            get
            {
                return _sketchPlane;
            }
        }

        /// <summary>
        /// Returns the MathTransform of the model space to the sketch space.
        /// </summary>
        public MathTransform ModelToSketchTransform
        {
            get
            {
                // A new wrapper is built on every access, so the transform always reflects the
                // sketch's current placement.
                return new MathTransform(_sketch.ModelToSketchTransform, _modelDoc.SWInstance);
            }
        }

        /// <summary>
        /// Returns the parent SldWorks MathUtility object.
        /// </summary>
        public MathUtility MathUtility
        {
            get
            {
                return _modelDoc.SWInstance.MathUtility;
            }
        }
        /// <summary>
        /// Get the SketchContour of a specific SketchSegment if there is one.
        /// </summary>
        /// <param name="sketchSegment"></param>
        /// <returns></returns>
        public SketchContour GetSketchContour(SketchSegment sketchSegment)
        {
            // The null-result exception thrown inside this try is caught below and rewrapped, so
            // callers see "GetSketchContour failed!" with the specific message as the inner
            // exception. A null segment fails the same way.
            try
            {
                // The contour is looked up by the segment's UniqueId string, not by the segment
                // object.
                SolidWorks.Interop.sldworks.SketchContour skContour = _sketch.SW_GetSketchContour(sketchSegment.UniqueId);

                if (skContour == null)
                {
                    throw new SWAPIException("GetSketchContour failed to find valid SketchContour!");
                }
                
                return new SketchContour(skContour, this);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetSketchContour failed!", ex);
            }


        }

        /// <summary>
        /// Check if the Profile is valid for a particular feature.
        /// </summary>
        /// <param name="featureType">sketch feature type to check against</param>
        /// <param name="openContoursCount"></param>
        /// <param name="closedContoursCount"></param>
        /// <returns>swSkReferenceInvalid or swSkReferenceValid</returns>
        public swSketchCheckFeatureStatus_e CheckFeatureUse(swSketchCheckFeatureProfileUsage_e featureType, out int openContoursCount, out int closedContoursCount)
        {
            try
            {
                // Both counts are only meaningful when this returns normally; on failure the
                // wrapped exception propagates instead.
                return _sketch.SW_CheckFeatureUse(featureType, out openContoursCount, out closedContoursCount);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException("CheckFeatureUse failed!", ex);
            }
        }
    }
}
