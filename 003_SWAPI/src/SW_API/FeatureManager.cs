/*
 * Wraps the SolidWorks feature manager of one model document and returns its results as this
 * library's Feature, Body and RefPlane wrappers. Most creation methods follow the same steps: draw
 * any helper geometry in a 3D sketch, select the inputs with selection marks that tell the native
 * call what each entity is for, call a native or SWExtension creation method, then rebuild. The
 * native calls act on the document's current selection, so the first Select of each sequence
 * passes append false to clear it and later ones pass true. Tree queries either read the native
 * GetFeatures array or walk sub-feature and next-feature links recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;
using SWFeatureManager = SolidWorks.Interop.sldworks.FeatureManager;
using SWFeature = SolidWorks.Interop.sldworks.Feature;
using SWBody2 = SolidWorks.Interop.sldworks.Body2;
using SWSketch = SolidWorks.Interop.sldworks.Sketch;
using SWSketchSegment = SolidWorks.Interop.sldworks.SketchSegment;
using SWFlatPatternFolder = SolidWorks.Interop.sldworks.FlatPatternFolder;
using SWSheetMetalFolder = SolidWorks.Interop.sldworks.SheetMetalFolder;
using SWSelectData = SolidWorks.Interop.sldworks.SelectData;
using SWSketchManager = SolidWorks.Interop.sldworks.SketchManager;
using SWEndCondition = SolidWorks.Interop.swconst.swEndConditions_e;
using SWSketchCheckFeatureStatus = SolidWorks.Interop.swconst.swSketchCheckFeatureStatus_e;
using SWSketchCheckFeatureProfileUsage = SolidWorks.Interop.swconst.swSketchCheckFeatureProfileUsage_e;

namespace SW_API
{
    public class FeatureManager : SWObject
    {
        /// <summary>
        /// Native feature manager that almost every method forwards to; it is internal so other
        /// wrappers in the assembly can reach it.
        /// </summary>
        internal SWFeatureManager _featureManager;
        /// <summary>
        /// Application instance handed to UnknownFeature wrappers; the other wrappers are built
        /// with _document.SWInstance instead.
        /// </summary>
        internal SldWorks _instance;
        /// <summary>
        /// Owning document, which supplies the sketch manager, selection manager, rebuild and
        /// feature traversal used by the methods below.
        /// </summary>
        private ModelDocument _document;

        internal FeatureManager(SWFeatureManager featureManager, ModelDocument document, SldWorks instance)
        {
            this._featureManager = featureManager;
            this._document = document;
            this._instance = instance;
        }

        public ModelDocument Document => this._document;

        /// <summary>
        /// Reads and writes the native EnableFeatureTree property directly, with no cached copy.
        /// </summary>
        public bool EnableFeatureTree
        {
            get => _featureManager.EnableFeatureTree;
            set => _featureManager.EnableFeatureTree = value;
        }

        /// <summary>
        /// Selects the seed feature with mark 4, clearing the selection, then stages one override
        /// per dimension and value before the table-driven pattern is created from that state. For
        /// dimensions {"D1","D2"} and values {10,20}, four overrides are inserted, at rows 1 and 2
        /// for each dimension.
        /// </summary>
        public Feature CreateNewVarPattern(Feature feature2Pattern,
            IEnumerable<string> controllingDimensions, IEnumerable<double> values)
        {
            feature2Pattern.Select(false, 4);
            foreach (string dim in controllingDimensions)
            {
                for (int i = 0; i < values.Count(); i++)
                {
                    // The row index is i + 1 because the first pattern instance is row 1; the
                    // column index and direction stay 0.
                    _featureManager.InsertVaryInstanceOverride(dim,
                        (int)PatternType.Variable, (int)OverrideType.Dimension,
                        0, i + 1, 0, values.ElementAt(i));
                }
            }

            // The pattern is built from the selection and the overrides staged above, so it must
            // come after the loop.
            return new UnknownFeature(_featureManager.FeatureAdvancedTableDrivenPattern(), _instance);
        }

        /// <summary>
        /// Goes through the document's FeatureManager wrapper to reach the native list. A null
        /// result and a result that is not object[] each raise NullReferenceException with a
        /// different message. Every element is wrapped; an element that is not a native Feature
        /// becomes a wrapper around null.
        /// </summary>
        public List<Feature> GetFeatures(bool topLevelOnly)
        {
            object featObjects = _document.FeatureManager._featureManager.GetFeatures(topLevelOnly);
            if (featObjects == null) throw new NullReferenceException("GetFeatures returned null!");

            object[] featureObjects_array = featObjects as object[];
            if (featureObjects_array == null) throw new NullReferenceException("Returned object is not object[]!");
            List<Feature> features = new List<Feature>();
            foreach (object obj in featureObjects_array)
            {
                features.Add(new UnknownFeature(obj as SWFeature, _instance));
            }

            return features;
        }

        /// <summary>
        /// Depth-first walk along a chain of sibling features: each feature's sub-features are
        /// recursed into and stored before the feature itself is added. For A with sub-feature a1,
        /// followed by B, the insertion order is a1, A, B.
        /// </summary>
        private void GetFeatures_rec(Dictionary<string, Feature> features, Feature f)
        {
            while (f != null)
            {
                // Meeting an already stored name returns, ending the whole remaining chain rather
                // than skipping one feature. It also stops Dictionary.Add from throwing on a
                // duplicate key.
                if (features.ContainsKey(f.Name)) return;
                Feature firstSubFeature = f.GetFirstSubFeature();
                GetFeatures_rec(features, firstSubFeature);
                features.Add(f.Name, f);
                f = f.GetNext();
            }
        }

        /// <summary>
        /// Starts from the document's first feature. A null first feature leaves the dictionary
        /// empty and yields an empty list. Features are keyed by name, so only the first feature
        /// with a given name is kept.
        /// </summary>
        public List<Feature> GetAllFeatures()
        {
            var first = _document.FirstFeature();
            var foundFeatures = new Dictionary<string, Feature>();
            GetFeatures_rec(foundFeatures, first);
            return foundFeatures.Values.ToList();
        }

        /// <summary>
        /// Reads the flat pattern folder through the document's native model, not through
        /// _featureManager. Returns null when there is no such folder or the result is not a
        /// FlatPatternFolder.
        /// </summary>
        public Feature GetFlatPatternFolder()
        {
            SWFlatPatternFolder fF = _document._modelDoc.FeatureManager.GetFlatPatternFolder() as SWFlatPatternFolder;
            if (fF == null) return null;
            return new UnknownFeature(fF.GetFeature(), _instance);
        }

        /// <summary>
        /// Starts from the full non-top-level feature list, then appends the flat pattern folder
        /// feature, the sheet metal folder feature and each sheet metal feature under that folder.
        /// Each one is added only when no element already in the list compares == to it, so the
        /// native list order comes first and the special folders follow.
        /// </summary>
        public List<Feature> GetAllFeaturesWithSpecialFolders()
        {
            var ret = GetFeatures(false);
            Feature fpFeature = GetFlatPatternFolder();
            if (fpFeature != null && !ret.Any(f => f == fpFeature))
                ret.Add(fpFeature);
            SWSheetMetalFolder sm = _featureManager.GetSheetMetalFolder() as SWSheetMetalFolder;
            if (sm != null)
            {
                UnknownFeature smFeature = new UnknownFeature(sm.GetFeature(), _instance);
                if (!ret.Any(f => f == smFeature))
                    ret.Add(smFeature);

                // The folder's sheet metal features come back untyped and are cast to object[]
                // before they are wrapped one by one.
                object[] sheetMetals = sm.GetSheetMetals() as object[];
                foreach (object sObj in sheetMetals)
                {
                    var feat = new UnknownFeature(sObj as SWFeature, _instance);
                    if (!ret.Any(f => f == feat))
                        ret.Add(feat);
                }
            }

            return ret;
        }

        /// <summary>
        /// Bodies whose native _body is null are left out of the array. The file paths and assembly
        /// name pass through unchanged, and the untyped native return value is handed back as is.
        /// </summary>
        public object CreateSaveBodyFeature(List<Body> bodies, List<string> filePaths, string assemblyName)
        {
            List<SWBody2> bod2 = new List<SWBody2>();
            foreach (var b in bodies)
                if (b._body != null)
                    bod2.Add(b._body);
            return _featureManager.CreateSaveBodyFeature(bod2.ToArray(), filePaths.ToArray(),  assemblyName, false, false);
        }

        /// <summary>
        /// Asks the native API for the bodies a split would produce and wraps each one. A result
        /// that is not object[] raises SWAPIException.
        /// </summary>
        public Body[] PreSplitBody()
        {
            if (_featureManager.PreSplitBody2() is object[] bods)
                return bods.Cast<SWBody2>().Select<SWBody2,Body>(s => new Body(s, _document.SWInstance)).ToArray();
            else throw new SWAPIException("PresplitBody2 return null or cannot cast to body2 array!");
        }

        /// <summary>
        /// Unwraps each body to its native object. A null origins array stays null, and a null
        /// origin inside it maps to a null entry. A non-null native result becomes a Feature; a
        /// null one raises SWAPIException.
        /// </summary>
        public Feature PostSplitBody(Body[] bodies, bool consumeCut, Vertex[] origins, string[] bodyNames)
        {
            var bods = bodies.Select(s => (object)s._body).ToArray();
            var result = _featureManager.PostSplitBody(bods, consumeCut, origins?.Select(o => (object)o?._vertex).ToArray(), bodyNames);
            if (result != null)
            {
                return new Feature(result, _document.SWInstance);
            }
            
            throw new SWAPIException("PresplitBody2 return null or cannot cast to body2 array!");
        }

        /// <summary>
        /// Draws three points in a new 3D sketch and selects them with marks 0, 1 and 2, the first
        /// clearing any earlier selection, before SWExtension creates the plane through them. A
        /// point that fails to create, and any other exception, reaches the caller as
        /// SWAPIException with the cause kept as its inner exception.
        /// </summary>
        public RefPlane InsertCoincidentRefPlane(Vector3 firstPP, Vector3 secondPP, Vector3 thirdPP)
        {
            try
            {
                Document.SketchManager.Create3DSketch();
                SketchPoint first = Document.SketchManager.CreatePoint(firstPP);
                if (first == null)
                {
                    throw new SWAPIException($"Failed to create point 1 for ref plane: {firstPP}");
                }

                SketchPoint second = Document.SketchManager.CreatePoint(secondPP);
                if (second == null)
                {
                    throw new SWAPIException($"Failed to create point 2 for ref plane: {secondPP}");
                }

                SketchPoint third = Document.SketchManager.CreatePoint(thirdPP);
                if (third == null)
                {
                    throw new SWAPIException($"Failed to create point 3 for ref plane: {thirdPP}");
                }

                // The sketch is closed before its points are selected as plane references.
                Document.SketchManager.Close3DSketch();
                var selectData = Document.SelectionManager.CreateSelectDataWithMark(0);
                first.Select(false, selectData);
                var selectData2 = Document.SelectionManager.CreateSelectDataWithMark(1);
                second.Select(true, selectData2);
                var selectData3 = Document.SelectionManager.CreateSelectDataWithMark(2);
                third.Select(true, selectData3);

                var refPlane = SWExtension.SW_InsertCoincidentRefPlane(this._featureManager);
                return new RefPlane(refPlane, _document.SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// The extrusion depth is the length of direction, and its sign decides reverse. Returns
        /// null when the sketch cannot be used as a base extrusion. A 3D sketch needs
        /// directionReference, selected with mark 16 next to the profile at mark 4. A 2D sketch
        /// extrudes along its plane normal when direction is parallel to it; otherwise a helper 3D
        /// line gives the direction.
        /// </summary>
        public Feature CreateBlindExtrusion(Sketch sketch, SketchContour optionalSketchContour, Vector3 direction, SketchSegment directionReference = null)
        {
            try
            {
                var checkStatus = sketch.CheckFeatureUse(SWSketchCheckFeatureProfileUsage.swSketchCheckFeature_BASEEXTRUDE, out _, out _);
                if (checkStatus != SWSketchCheckFeatureStatus.swSketchCheckFeature_OK)
                {
                    return null;
                }
                var selData = Document.SelectionManager.CreateSelectData();
                // For direction (0, 0, 0.02) the depth is 0.02; for (0, 0, -0.02) it is also 0.02,
                // and the sign is handled through reverse.
                var length = direction.Norm;
                bool reverse = false;
                if (sketch.Is3D)
                {
                    if (directionReference == null)
                    {
                        throw new SWAPIException("Extrusion with 3dSketch needs to have direction reference specified!");
                    }

                    selData.Mark = 4;
                    if (optionalSketchContour != null)
                    {
                        optionalSketchContour.Select(false, selData);
                    }
                    else
                    {
                        sketch.Select(false, 0);
                    }
                    selData.Mark = 16;
                    directionReference.Select(true, selData);
                }
                else
                {
                    // The cross product is exactly Vector3.Zero only when direction is parallel to
                    // the normal. The angle is converted from radians to degrees for the checks
                    // below.
                    bool onSketchPlaneNormal = (direction.Cross(sketch.SketchPlane.Normal) == Vector3.Zero);
                    double angle = Vector3.Angle(sketch.SketchPlane.Normal, direction) * (180.0 / Math.PI);
                    reverse = false;
                    if (onSketchPlaneNormal)
                    {
                        // Direction (0, 0, -5) against normal (0, 0, 1) gives a zero cross product
                        // and 180 degrees, so reverse is set and the extrusion runs against the
                        // normal.
                        if (onSketchPlaneNormal && angle > 90) reverse = true;
                        if (optionalSketchContour != null) optionalSketchContour.Select(false, selData);
                        else sketch.Select(false, 0);
                    }
                    else
                    {
                        // Any angle of 90 degrees or more sets reverse; at 120 degrees to the
                        // normal, for example, the extrusion is reversed.
                        if (angle >= 90 && angle <= 270)
                        {
                            reverse = true;
                        }

                        // The helper line starts at the sketch plane's first corner point and ends
                        // at that point plus direction, so its orientation gives the extrusion
                        // direction.
                        Document.SketchManager.Create3DSketch();
                        var cPoint1 = new Vector3(sketch.SketchPlane.CornerPoints[0].Point);
                        var cPoint2 = cPoint1 + new Vector3(direction);
                        var line = Document.SketchManager.CreateLine(cPoint1, cPoint2, true);
                        Document.SketchManager.Close3DSketch();
                        selData.Mark = 4;
                        if (optionalSketchContour != null)
                        {
                            optionalSketchContour.Select(false, selData);
                        }
                        else
                        {
                            sketch.Select(false, 4);
                        }

                        selData.Mark = 16;
                        line.Select(true, selData);
                    }
                }

                // A null feature throws here and is rewrapped by the catch below, so callers see
                // SWAPIException, not null.
                SWFeature feature = SWExtension.SW_CreateBlindExtrusion(this._featureManager, length, reverse);
                if (feature == null)
                {
                    throw new SWAPIException("Failed to create extrusion feature");
                }
                // Rebuild runs only after the feature exists, so the document is updated before
                // the wrapper is returned.
                Document.Rebuild();
                return feature.ToPublic(_document.SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// The spacing in each direction is the length of its vector. dir1 (0.1, 0, 0) with count1
        /// 3 gives three instances 0.1 apart. Directions are drawn as construction lines from the
        /// origin and selected with marks 2 and 4, then the component with mark 1. A null count2 is
        /// sent as 1 and a zero dir2 as spacing 1. There is no try block and no rebuild here.
        /// </summary>
        public Feature CreateComponentLinearPattern(Component component, Vector3 dir1, uint count1, Vector3 dir2, uint? count2 = null)
        {
            double dir1Length = dir1.Norm;
            double dir2Length = (dir2 != Vector3.Zero) ? dir2.Norm : 1;

            // create dirs
            Document.SketchManager.Create3DSketch();
            var line1 = Document.SketchManager.CreateLine(Vector3.Zero, dir1, true);
            line1.ConstructionGeometry = true;
            SketchLine line2 = null;
            // A null count2 compares false here, so only a count above 1 draws and selects the
            // second direction line.
            if (count2 > 1)
            {
                line2 = Document.SketchManager.CreateLine(Vector3.Zero, dir2, true);
                line2.ConstructionGeometry = true;
            }

            Document.SketchManager.Close3DSketch();

            var sel1 = Document.SelectionManager.CreateSelectDataWithMark(2);
            line1.Select(false, sel1);

            if (count2 > 1)
            {
                var sel2 = Document.SelectionManager.CreateSelectDataWithMark(4);
                line2.Select(true, sel2);
            }

            var sel = Document.SelectionManager.CreateSelectDataWithMark(1);
            component.Select(true, sel);

            SWFeature feature = SWExtension.SW_ComponentLinearPattern(this._featureManager, count1, dir1Length, count2 ?? 1, dir2Length);
            return feature.ToPublic(_document.SWInstance);
        }

        /// <summary>
        /// An unusable sketch is logged and returns an empty UnknownFeature rather than null. A 3D
        /// sketch raises NotSupportedException, which the catch wraps in SWAPIException. A failed
        /// sketch selection is only logged and the cut is still attempted.
        /// </summary>
        public Feature CreateBlindCut(Sketch sketch, double depthOfCut, bool reverseDirection, SketchSegment cutDirection = null)
        {
            try
            {
                var checkStatus = sketch.CheckFeatureUse(SWSketchCheckFeatureProfileUsage.swSketchCheckFeature_CUTEXTRUDE, out _, out _);
                if (checkStatus != SWSketchCheckFeatureStatus.swSketchCheckFeature_OK)
                {
                    SWLogger.Error($"Sketch {sketch.Name} cannot be used for cut. Status: {checkStatus}");
                    return new UnknownFeature(_document.SWInstance);
                }
                // This select data carries a mark only for the optional cut direction; the sketch
                // itself is selected with mark 4.
                var selData = Document.SelectionManager.CreateSelectData();
                if (sketch.Is3D)
                {
                    throw new NotSupportedException("Only 2d sketch is supported!");
                }

                bool selected = sketch.Select(false, 4);
                if (!selected)
                {
                    SWLogger.Error($"Failed to select sketch {sketch.Name} on document {_document.PathName}");
                }
                if (cutDirection != null)
                {
                    selData.Mark = 16;
                    cutDirection.Select(true, selData);
                }

                // A null result is logged with the document path and active configuration, then
                // the document is rebuilt and an empty UnknownFeature is returned instead of
                // throwing.
                SWFeature feature = SWExtension.SW_CreateFeatureCut(this._featureManager, depthOfCut, reverseDirection);
                if (feature == null)
                {
                    SWLogger.Error(
                        $"Failed to create cut feature using sketch {sketch.Name} and depth {depthOfCut} on document {_document.PathName} - configuration {_document.ActiveConfigurationName()}");
                    Document.Rebuild();
                    return new UnknownFeature(_document.SWInstance);
                }
                Document.Rebuild();
                return feature.ToPublic(_document.SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Unlike CreateBlindCut, an unusable sketch returns null here. A null native feature
        /// raises NullReferenceException carrying the width, depth and direction, which the catch
        /// wraps in SWAPIException.
        /// </summary>
        public Feature CreateThinCut(Sketch sketch, double widthOfCut, double depthOfCut, bool reverseDirection, SketchSegment cutDirection = null)
        {
            try
            {
                var checkStatus = sketch.CheckFeatureUse(SWSketchCheckFeatureProfileUsage.swSketchCheckFeature_CUTEXTRUDETHIN, out _, out _);
                if (checkStatus != SWSketchCheckFeatureStatus.swSketchCheckFeature_OK)
                {
                    return null;
                }
                var selData = Document.SelectionManager.CreateSelectData();

                if (sketch.Is3D)
                {
                    throw new NotSupportedException("Only 2d sketch is supported!");
                }
                sketch.Select(false, 4);
                if (cutDirection != null)
                {
                    selData.Mark = 16;
                    cutDirection.Select(true, selData);
                }
                SWFeature feature = SWExtension.SW_CreateFeatureCutThin(this._featureManager, widthOfCut, depthOfCut, reverseDirection);
                if (feature == null)
                {
                    throw new NullReferenceException($"Thin cut failed with: {widthOfCut}, {depthOfCut},{reverseDirection}");
                }
                Document.Rebuild();
                return feature.ToPublic(_document.SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Casts both enums to the native integer codes and forwards the call; any exception is
        /// rewrapped as SWAPIException with the cause kept.
        /// </summary>
        public bool InsertVaryInstanceOverride(string dimName, PatternType patternType,
            OverrideType overrideType, int direction, int instanceRowIndex, int instanceColumnIndex, double overrideValue)
        {
            try
            {
                return _featureManager.InsertVaryInstanceOverride(dimName, (int)patternType, (int)overrideType,
                    direction, instanceRowIndex, instanceColumnIndex, overrideValue);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Forwards a native name-type code and a name to the native check without changing either.
        /// </summary>
        public bool IsNameUsed(int type, string name)
        {
            return _featureManager.IsNameUsed(type, name);
        }

        /// <summary>
        /// A null native result gives null; any other result is wrapped as a Feature.
        /// </summary>
        public Feature InsertSubFolder()
        {
            SWFeature feat = _featureManager.InsertSubFolder();
            if (feat == null) return null;
            return new Feature(feat, _document.SWInstance);
        }

        /// <summary>
        /// Passes the target name, source name and folder flag unchanged and returns the native
        /// success flag.
        /// </summary>
        public bool MoveToFolder(string toFeature, string fromFeature, bool isFolder)
        {
            return _featureManager.MoveToFolder(toFeature, fromFeature, isFolder);
        }
    }
}
