/*
 * Wraps one SolidWorks COM feature together with the application instance it came from, and
 * exposes its name, suppression, selection, geometry, navigation and type-specific definition
 * data. Most members hand the call straight to the COM object. Related COM objects such as
 * parents, children, sub-features, faces, bodies and definitions are wrapped in this library's
 * types and get the same application instance. Many members catch any exception and rethrow it as
 * SWAPIException. Equality goes through the application's IsSame rather than reference identity.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SW_API
{
    public class Feature : SWObject
    {
        #region Variables
        /// <summary>
        /// The wrapped COM feature; internal so other wrappers in this assembly can reach the raw
        /// object, as ModifyDefinition does with its arguments.
        /// </summary>
        internal SolidWorks.Interop.sldworks.Feature _feature;
        /// <summary>
        /// Application instance kept so that Equals can call IsSame and so that every wrapper built
        /// from this feature gets the same instance.
        /// </summary>
        private SldWorks _swInstance;

        public enum FeatureType : int
        {
            /// <summary>
            /// edge
            /// </summary>
            EDGE = 0,
            /// <summary>
            /// face
            /// </summary>
            FACE = 1,
            /// <summary>
            /// vertex
            /// </summary>
            VERTEX = 2,
            /// <summary>
            /// Plane
            /// </summary>
            PLANE = 3,
            /// <summary>
            /// Axis
            /// </summary>
            AXIS = 4
        }
        #endregion

        /// <summary>
        /// Internal, so only code in this assembly builds wrappers; the COM feature is stored as
        /// given, with no null check.
        /// </summary>
        internal Feature(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance)
        {
            _swInstance = swInstance;
            _feature = feature;
        }

        public override string ToString()
        {
            // Null-conditional, so a wrapper with no COM feature prints as null instead of
            // throwing.
            return _feature?.Name;
        }

        public int ID => _feature.GetID();

        public string Name
        {
            get { return _feature.Name; }
            set { _feature.Name = value; }
        }

        public Feature OwnerFeature
        {
            get
            {
                SolidWorks.Interop.sldworks.Feature feat = _feature.GetOwnerFeature();
                if (feat == null)
                {
                    return null;
                }

                // Converts the raw owner to a public wrapper through the ToPublic helper, passing
                // on the stored application instance.
                return feat.ToPublic(_swInstance);
            }
        }
        /// <summary>
        /// Null when the feature has no parents, because GetParents then yields an empty sequence.
        /// </summary>
        public Feature FirstParent => GetParents().FirstOrDefault();

        public bool HasMaterial => _feature.HasMaterialPropertyValues();

        public string Description
        {
            get { return _feature.Description; }
            set { _feature.Description = value; }
        }
        public string TypeName => _feature.GetTypeName2();


        public Entity AsEntity()
        {
            return new Entity(_feature, _swInstance);
        }

        /// <summary>
        /// Both sides are unwrapped first; an argument that is not a Feature counts as null here,
        /// so it equals a wrapper around null.
        /// </summary>
        public override bool Equals(object obj)
        {
            object thisFeature = _feature;
            object thatFeature = (obj as Feature)?._feature;
            // Comparing two null objects returns true
            if (thatFeature == null && thisFeature == null)
            {
                return true;
            }
            // Either one is null
            if (thisFeature == null || thatFeature == null)
            {
                return false;
            }



            // Two distinct wrappers are equal when SolidWorks reports that their COM objects refer
            // to the same feature.
            return _swInstance.IsSame(thisFeature, thatFeature);
        }

        public override int GetHashCode()
        {
            if (_feature == null)
            {
                return base.GetHashCode();
            }

            // Hashes the feature ID; a wrapper around null falls back to the object hash from the
            // base class.
            return _feature.GetID().GetHashCode();
        }


        public IEnumerable<Feature> GetParents()
        {
            // A null result means no parents and gives an empty array.
            var parentFeatures = _feature.GetParents();
            if (parentFeatures == null)
            {
                return new Feature[0];
            }

            object[] parents = parentFeatures as object[];
            // The projection is lazy, so each enumeration builds new UnknownFeature wrappers, each
            // with its COM feature set through _Feature.
            return parents.Select(p => new UnknownFeature(_swInstance) { _Feature = (SolidWorks.Interop.sldworks.Feature)p });
        }
        /// <summary>
        /// Unlike GetParents, this builds plain Feature wrappers eagerly and skips any entry that
        /// is not a COM feature.
        /// </summary>
        public List<Feature> GetChildren()
        {
            List<Feature> children = new List<Feature>();

            var childrenFeats = _feature.GetChildren();
            if (childrenFeats == null)
            {
                return children;
            }

            foreach (var child in (IEnumerable)childrenFeats)
            {
                SolidWorks.Interop.sldworks.Feature childFeat = child as SolidWorks.Interop.sldworks.Feature;
                if (childFeat != null)
                {
                    children.Add(new Feature(childFeat, _swInstance));
                }
            }

            return children;
        }

        /// <summary>
        /// Gets the data for sheet metal features (Base Flange/Tab, Miter Flange, Object-Bend, Crossbreak).
        /// For all other features it returns null!
        /// </summary>
        /// <returns></returns>
        public SheetMetalFeatureData GetSheetMetalFeatureData()
        {
            // The definition is cast with as, so any other definition type turns into the null
            // result.
            SolidWorks.Interop.sldworks.SheetMetalFeatureData data = _feature.GetDefinition() as SolidWorks.Interop.sldworks.SheetMetalFeatureData;
            if (data == null)
            {
                return null;
            }
            return new SheetMetalFeatureData(data);
        }
        /// <summary>
        /// Gets the data for local linear pattern features.
        /// </summary>
        /// <returns></returns>
        public LocalLinearPatternFeatureData GetLocalLinearPatternFeatureData()
        {
            try
            {
                // The definition is passed on without a type check, and any exception while
                // building the wrapper is rethrown as SWAPIException.
                return new LocalLinearPatternFeatureData(_feature.GetDefinition());
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        public DimPatternFeatureData GetVarPatternFeatureData()
        {
            // Not wrapped in try, so exceptions from the COM call or the constructor reach the
            // caller unchanged.
            return new DimPatternFeatureData(_feature.GetDefinition());
        }

        public List<DisplayDimension> GetDisplayDimensions()
        {
            var dims = new List<DisplayDimension>();
            // Dynamic, because the display dimension is handed to the DisplayDimension constructor
            // as returned.
            dynamic displayDim = _feature.GetFirstDisplayDimension();
            while (displayDim != null)
            {
                dims.Add(new DisplayDimension(displayDim));
                // The iterator uses the previous display dimension as its cursor, so the loop ends
                // when the COM call returns null.
                displayDim = _feature.GetNextDisplayDimension(displayDim);
            }

            return dims;
        }

        public bool ModifyDefinition(DimPatternFeatureData data, ModelDocument topDoc, Component component)
        {
            // topDoc is dereferenced and must not be null; a null component passes null through to
            // SolidWorks.
            return _feature.ModifyDefinition(data._data, topDoc._modelDoc, component?._component);
        }

        public bool ModifyDefinition(LocalLinearPatternFeatureData data, ModelDocument topDoc, Component component)
        {
            return _feature.ModifyDefinition(data._data, topDoc._modelDoc, component?._component);
        }

        public bool SuppressInThisConfiguration()
        {
            // Unlike the all-configuration variants, this has no try block, so COM exceptions
            // propagate unwrapped.
            return _feature.SW_SetSuppression(swFeatureSuppressionAction_e.swSuppressFeature,
                swInConfigurationOpts_e.swThisConfiguration, null);
        }

        public bool UnSuppressInThisConfiguration()
        {
            return _feature.SW_SetSuppression(swFeatureSuppressionAction_e.swUnSuppressFeature,
                swInConfigurationOpts_e.swThisConfiguration, null);
        }

        /// <summary>
        /// Calls the COM method that takes no configuration argument, while IsSuppressed below asks
        /// explicitly about this configuration.
        /// </summary>
        public bool IsSuppressed2()
        {
            return _feature.IsSuppressed();
        }

        public bool IsSuppressed()
        {
            // Asks only about this configuration with no configuration names, so exactly one state
            // is expected and any other count throws.
            bool[] isSuppressed = _feature.SW_IsSuppressed(swInConfigurationOpts_e.swThisConfiguration, null);
            if (isSuppressed.Length != 1)
            {
                throw new SWAPIException("IsSuppressed return unexpected number of suppression states!");
            }
            return isSuppressed[0];
        }

        public bool Select(bool append, int mark = 0)
        {
            try
            {
                return _feature.SW_Select(append, mark);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Only the mark is taken from selData; its other fields are ignored.
        /// </summary>
        public override bool Select(bool append, SelectData selData)
        {
            try
            {
                return _feature.SW_Select(append, selData.Mark);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("Select failed!", ex);
            }
        }

        public Feature GetFirstSubFeature()
        {
            // Null when the feature has no sub-features; otherwise the first one is turned into
            // its public wrapper.
            SolidWorks.Interop.sldworks.Feature ft = _feature.GetFirstSubFeature() as SolidWorks.Interop.sldworks.Feature;
            if (ft == null)
            {
                return null;
            }

            return ft.ToPublic(_swInstance);
        }

        public Feature GetNextSubFeature()
        {
            SolidWorks.Interop.sldworks.Feature ft = _feature.GetNextSubFeature() as SolidWorks.Interop.sldworks.Feature;
            if (ft == null)
            {
                return null;
            }

            return ft.ToPublic(_swInstance);
        }


        public bool IsInEditMode()
        {
            try
            {
                // True only for the under-editing status; every other status, including
                // non-editable, gives false.
                return _feature.SW_GetEditStatus() == swFeatureEditStatus_e.swFeature_UnderEditing;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("IsInEditMode failed!", ex);
            }
        }

        public bool IsNonEditable()
        {
            try
            {
                return _feature.SW_GetEditStatus() == swFeatureEditStatus_e.swFeature_NonEditable;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("IsNonEditable failed!", ex);
            }
        }

        /// <summary>
        /// Gets a feature name that will allow you to select this feature again.
        /// To get the correct selection type use the optional out string selectType
        /// When in doubt use GetTypeName2()
        /// </summary>
        /// <returns></returns>
        public string GetNameForSelection(out string selectType)
        {
            try
            {
                return _feature.SW_GetNameForSelection(out selectType);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetNameForSelection failed!", ex);
            }
        }

        public bool SetSuppression(bool suppress, ConfigurationOptions opts)
        {
            try
            {
                // The flag chooses suppress or unsuppress, and opts is converted to the SolidWorks
                // configuration option through EnumerationMappings.
                return _feature.SW_SetSuppression(suppress ? swFeatureSuppressionAction_e.swSuppressFeature : swFeatureSuppressionAction_e.swUnSuppressFeature,
                    EnumerationMappings.GetInternalConfigurationOptions(opts), null);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SuppressInAllConfigurations failed!", ex);
            }
        }

        public bool SuppressInAllConfigurations()
        {
            try
            {
                return _feature.SW_SetSuppression(swFeatureSuppressionAction_e.swSuppressFeature,
                    swInConfigurationOpts_e.swAllConfiguration, null);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SuppressInAllConfigurations failed!", ex);
            }
        }

        public bool UnsuppressInAllConfigurations()
        {
            try
            {
                return _feature.SW_SetSuppression(swFeatureSuppressionAction_e.swUnSuppressFeature,
                    swInConfigurationOpts_e.swAllConfiguration, null);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("UnsuppressInAllConfigurations failed!", ex);
            }
        }

        /// <summary>
        /// Alias of IsSuppressed(), so reading it can throw the same SWAPIException.
        /// </summary>
        public bool IsSupressed => IsSuppressed();

        /// <summary>
        /// Visible only in the shown state; any other visibility value gives false.
        /// </summary>
        public bool Visible => (_feature.Visible == Convert.ToInt32(swVisibilityState_e.swVisibilityStateShown));

        /// <summary>
        /// Gets body faces on which the feature operates on
        /// </summary>
        /// <returns></returns>
        public List<Face> GetFaces()
        {
            var faces = new List<Face>();
            // A null or non-array result gives an empty list, and entries that are not Face2 are
            // skipped.
            object[] swFaces = _feature.GetFaces() as object[];
            if (swFaces == null)
            {
                return faces;
            }
            foreach (var face in swFaces)
            {
                Face2 swFace = face as Face2;
                if (swFace != null)
                {
                    faces.Add(new Face(swFace, _swInstance));
                }
            }
            return faces;
        }

        /// <summary>
        /// Gets a single body face on which the feature operates on
        /// </summary>
        /// <returns></returns>
        public Face GetFirstFace()
        {
            // Looks only at the first entry, so a first entry that is not Face2 yields null even
            // when later entries are faces.
            object[] swFaces = _feature.GetFaces() as object[];
            if (swFaces == null || swFaces.Count() == 0)
            {
                return null;
            }

            Face2 singleFace = swFaces[0] as Face2;
            if (singleFace == null)
            {
                return null;
            }

            return new Face(singleFace, _swInstance);
        }

        /// <summary>
        /// Gets the number of faces the feature operates on
        /// </summary>
        /// <returns></returns>
        public int GetFaceCount()
        {
            return _feature.GetFaceCount();
        }

        /// <summary>
        /// Gets features that have faces, also from bodies this feature might have descendet from.
        /// For example consider a feature constructed as Join(Cut, Surface)
        /// This method will return the Surface, but not the Cut, because GetFaceCount() of 
        /// the Cut feature will return 0. 
        /// </summary>
        /// <remarks>Examples can be "whole body features" like Body-Mirror, Move-Copy-Body. Also Join-features</remarks>
        public List<Feature> GetParentFeaturesWithFacesRec()
        {
            // Depth-first: each parent that has faces is added, and each parent without faces is
            // replaced by its own qualifying ancestors.
            var feats = new List<Feature>();
            var parents = _feature.GetParents();
            if (parents == null)
            {
                return feats;
            }

            foreach (var parentObj in (IEnumerable)parents)
            {
                SolidWorks.Interop.sldworks.Feature parent = parentObj as SolidWorks.Interop.sldworks.Feature;
                if (parent != null)
                {
                    Feature feat = new Feature(parent, _swInstance);
                    // For Join(Cut, Surface), the Surface has faces and is added, while the Cut
                    // has zero faces and the walk continues into the Cut's parents.
                    if (parent.GetFaceCount() > 0)
                    {
                        feats.Add(feat);
                    }
                    else
                    {
                        var featsFromParent = feat.GetParentFeaturesWithFacesRec();
                        // No de-duplication is done, so an ancestor reached through two parents
                        // appears twice; the recursion stops at features without parents.
                        feats.AddRange(featsFromParent);
                    }
                }
            }

            return feats;
        }

        /// <summary>
        /// Gets bodies on which the feature operates on
        /// </summary>
        /// <returns></returns>
        public HashSet<Body> GetBodies()
        {
            // Each face adds a Body wrapper; repeats collapse only as far as Body's own equality
            // allows.
            var bodies = new HashSet<Body>();
            object[] swFaces = _feature.GetFaces() as object[];
            if (swFaces == null)
            {
                return bodies;
            }
            foreach (var face in swFaces)
            {
                Face2 swFace = face as Face2;
                if (swFace != null)
                {
                    bodies.Add(new Body(swFace.GetBody(), _swInstance));
                }
            }

            return bodies;
        }
        /// <summary>
        /// gets the raw com object of type T from specific feature(e.g. T=InPlaneDerivedPlaneFeatureData)
        /// </summary>
        public T GetSpecificFeature<T>() where T : class
        {
            try
            {
                object specificFeatureData = _feature.SW_GetSpecificFeature();
                if (specificFeatureData == null)
                {
                    return null;
                }
                // Builds T through its non-public instance constructor that takes the
                // specific-feature object and the application instance; a T without one fails and
                // is rethrown as SWAPIException.
                return Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { specificFeatureData, _swInstance }, null) as T;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetSpecificFeature failed!", ex);
            }
        }

        /// <summary>
        /// Gets body-folder specific data
        /// </summary>
        /// <returns></returns>
        public BodyFolder GetBodyFolderSpecificFeature()
        {
            // Dynamic result; anything other than a BodyFolder object gives null.
            dynamic specificFeatureData = _feature.GetSpecificFeature2();
            if (specificFeatureData == null)
            {
                return null;
            }
            if (specificFeatureData is SolidWorks.Interop.sldworks.BodyFolder)
            {
                return new BodyFolder(specificFeatureData as SolidWorks.Interop.sldworks.BodyFolder, _swInstance);
            }

            return null;
        }

        /// <summary>
        /// Gets light data for light features
        /// </summary>
        /// <returns></returns>
        public Light GetLightSpecificFeature()
        {
            // Same pattern as the body folder lookup, but it tests for ILight and passes the
            // dynamic object straight to the Light constructor.
            dynamic specificFeatureData = _feature.GetSpecificFeature2();
            if (specificFeatureData == null)
            {
                return null;
            }
            if (specificFeatureData is SolidWorks.Interop.sldworks.ILight)
            {
                return new Light(specificFeatureData, _swInstance);
            }

            return null;
        }

        public Feature GetNext()
        {
            try
            {
                // Steps to the next feature in sequence; null marks the end, so callers can loop
                // until null.
                SolidWorks.Interop.sldworks.Feature next = _feature.GetNextFeature();
                if (next == null)
                {
                    return null;
                }

                return next.ToPublic(_swInstance);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetNext failed!", ex);
            }
        }

        public FeatureError GetErrorCode(out bool isWarning)
        {
            // The COM error code is cast straight to FeatureError, and isWarning is passed through
            // from the COM call.
            return (FeatureError) _feature.GetErrorCode2(out isWarning);
        }


        /// <summary>
        /// Gets the biggest dimension of the 3D-box around the feature
        /// </summary>
        /// <returns></returns>
        public double GetMappingWidth()
        {
            // GetBox fills six doubles: the first three are one corner and the last three the
            // opposite corner.
            object box = new double[6];
            if (_feature.GetBox(ref box))
            {
                double[] data = box as double[];
                var point1 = new SystemEx.Vector3(data[0], data[1], data[2]);
                var point2 = new SystemEx.Vector3(data[3], data[4], data[5]);

                var diff = point1 - point2;

                // The largest absolute extent along any axis; corners (0,0,0) and (0.1,0.02,0.05)
                // give a difference of (-0.1,-0.02,-0.05) and a result of 0.1.
                return Math.Max(Math.Max(Math.Abs(diff.X), Math.Abs(diff.Y)), Math.Abs(diff.Z));
            }
            // 0 when GetBox reports failure, which callers cannot tell apart from a box with no
            // extent.
            return 0;
        }
    }
}
