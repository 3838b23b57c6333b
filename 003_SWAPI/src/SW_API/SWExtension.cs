/*
 * Adapts SolidWorks interop objects (bodies, drawings, views, configurations, features,
 * components, assemblies, sketches, math utilities, model documents and the application) into
 * typed results for the rest of this library. Each method in the API region puts its interop call
 * inside try and rethrows any exception as SWAPIException with the original as inner exception, so
 * callers deal with one exception type. Loosely typed COM results are cast to arrays or
 * interfaces. An empty result is handled per method: some throw, some return null and a few return
 * an empty collection, so callers must know which applies. Several calls depend on document state
 * set up beforehand, such as a prior selection or an open sketch, and SW_AddDimension changes an
 * application preference and restores it in a finally block. The framework helpers at the end are
 * not wrapped, so their exceptions reach callers unchanged.
 */
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SW_API
{
    /// <summary>
    /// All members are internal statics. Callers chain them onto interop objects or onto this
    /// library's wrapper types, which expose their interop object through fields such as
    /// _drawingDoc, _view, _sheet, _modelDoc, _selectData and _mathTransform.
    /// </summary>
    public static class SWExtension
    {
        #region SW_API_Extensions

        #region Body2
        /// <summary>
        /// Gets faces for a body.
        /// </summary>
        /// <returns>Empty list if the body has no faces</returns>
        internal static List<Face2> SW_GetFaces(this Body2 instance)
        {
            try
            {
                // GetFaces returns a loosely typed object. The as-cast gives null when no array
                // comes back, and the null-conditional chain below turns that into an empty list
                // instead of an exception.
                var obj = instance.GetFaces() as object[];
                // Each element is cast to Face2 as the list is built, so an element of another
                // type throws InvalidCastException inside the try and is wrapped like any other
                // failure.
                return obj?.Select(s => (Face2)s).ToList()
                       ?? new List<Face2>();
            }
            catch (Exception ex)
            {
                // This method and the other SW_ wrappers report failures only as SWAPIException;
                // the interop or cast exception is kept as the inner exception.
                throw new SWAPIException("SW_GetFaces failed!", ex);
            }
        }
        #endregion

        #region DrawingSheet
        /// <summary>
        /// This method gets all drawing view for a given sheet. 
        /// </summary>
        /// <param name="drawingSheet"></param>
        /// <returns>Drawing views.</returns>
        internal static object[] SW_GetViews(this DrawingSheet drawingSheet)
        {
            try
            {
                // The direct cast to object[] lets a null result through to the check below, while
                // a non-array result throws InvalidCastException straight away.
                var oView = (object[])drawingSheet._sheet.GetViews();
                if (oView == null)
                {
                    // This SWAPIException is thrown inside the try, so the catch below wraps it
                    // again: callers see FunctionFailedError on the outer exception and this
                    // message on the inner one.
                    throw new SWAPIException("Could not retrieve drawing views for this drawing!");
                }

                return oView;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion

        #region DrawingDocument
        /// <summary>
        /// Pastes a copy of sheet from the clipboard onto this drawing.
        /// </summary>
        /// <param name="drawing"></param>
        internal static DrawingSheet SW_PasteSheet(this DrawingDocument drawing)
        {
            try
            {
                // The two integer arguments to PasteSheet are fixed. A false result means no sheet
                // was pasted, and the method then returns null instead of throwing, so callers
                // must null-check.
                bool ret = drawing._drawingDoc.PasteSheet(2, 2);
                if (!ret)
                {
                    return null;
                }

                // The pasted sheet is read back as the current sheet, so this relies on the paste
                // leaving the new sheet active. It is wrapped together with the owning drawing so
                // later sheet calls can reach that document.
                return new DrawingSheet(drawing._drawingDoc.GetCurrentSheet(), drawing);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// In an open drawing, inserts a view based on the model from which the standard view was created or from one of the standard views.
        /// </summary>
        internal static DrawingView SW_CreateDrawingView(this DrawingDocument drawing, string modelName, string viewName, double xPos, double yPos)
        {
            try
            {
                // The view is placed at xPos, yPos with the last argument fixed at 0. The direct
                // cast to View throws if the returned object is some other type, and a null result
                // passes the cast and is caught by the check below.
                var view = (View)drawing._drawingDoc.CreateDrawViewFromModelView3(modelName, viewName, xPos, yPos, 0);
                if (view == null)
                    throw new SWAPIException($"Drawing view for {modelName} was not created!");
                // The wrapper keeps the drawing it came from, which SW_GetNextView later passes on
                // to each following view.
                return new DrawingView(view, drawing);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Gets first view of a current drawing sheet 
        /// for a given drawing document, sheet, view 
        /// </summary>
        /// <returns>Drawing View.</returns>
        internal static DrawingView SW_GetFirstView(this DrawingDocument drawing)
        {
            try
            {
                // This is the start of a view walk. Together with SW_GetNextView it lets callers
                // visit views one after another until null comes back.
                var oView = drawing._drawingDoc.GetFirstView();

                // If no first view comes back, this throws (wrapped by the catch), unlike
                // SW_GetNextView, which returns null at the end of a walk.
                if (oView == null)
                {
                    throw new SWAPIException("No drawing views exist in this sheet!");
                }

                return new DrawingView(oView, drawing);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        internal static string[] SW_GetSheetNames(this DrawingDocument drawing)
        {
            try
            {
                // GetSheetNames returns an object; a null result is turned into an exception here,
                // so callers never receive a null array.
                var sheetNames = drawing._drawingDoc.GetSheetNames();
                if (sheetNames == null)
                {
                    throw new SWAPIException("Function returned no sheet names!");

                }
                // The direct cast throws InvalidCastException if the returned array is not a
                // string[], and the catch wraps it.
                return (string[])sheetNames;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion DrawingDocument

        #region DrawingDoc
        internal static void SW_BreakView(this DrawingDoc drawing)
        {
            try
            {
                // BreakView takes no arguments, so which view is broken is decided by the
                // document's state when it is called. The only result is success or an exception.
                drawing.BreakView();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static void SW_UnBreakView(this DrawingDoc drawing)
        {
            try
            {
                // UnBreakView reverses the break made through SW_BreakView; SW_IsBroken can report
                // a view's state before or after.
                drawing.UnBreakView();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_ActivateView(this DrawingDoc drawing, string viewToActivate)
        {
            try
            {
                // The bool from ActivateView is returned as is. A false result is not turned into
                // an exception, unlike many of the calls near here.
                return drawing.ActivateView(viewToActivate);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_ReplaceViewModel(this DrawingDoc drawing, string newModelPath,
            object[] views, object[] instances)
        {
            try
            {
                // The views and instances arrays are passed unchanged, so their lengths and
                // contents must suit ReplaceViewModel. The bool result is returned without being
                // checked.
                return drawing.ReplaceViewModel(newModelPath, views, instances);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Insert a model's annotations into the selected drawing view
        /// </summary>
        /// <param name="option"></param>
        /// <param name="type"></param>
        /// <param name="allViews">TRUE to insert into all views, FALSE to insert only into selected</param>
        /// <param name="duplicataDims">TRUE to insert duplicate dimensions in all view, FALSE to not</param>
        /// <param name="hiddenFeatureDims">TRUE to include hidden feature's dimensions, FALSE to not</param>
        /// <param name="usePlacemantInSketch">TRUE to use the location in the sketch to place the dimension, FALSE to not</param>
        /// <returns>Annotations that were inserted to drawing view.</returns>
        internal static IEnumerable<SolidWorks.Interop.sldworks.Annotation> SW_InsertModalAnnotation(this DrawingDoc drawing,
               Options option, Types type, bool allViews, bool duplicataDims, bool hiddenFeatureDims, bool usePlacemantInSketch)
        {
            try
            {
                // Options and Types are this library's enums and are cast to int, so their values
                // must match the constants that InsertModelAnnotations3 expects. The four flags
                // are passed in order.
                var objAnnotArr = (object[])drawing.InsertModelAnnotations3(
                    (int)option,
                    (int)type,
                    allViews,
                    duplicataDims,
                    hiddenFeatureDims,
                    usePlacemantInSketch
                    );

                // A null array means nothing was inserted. That case is logged as a warning and
                // returns null, not an empty sequence, so callers must null-check before
                // enumerating.
                if (objAnnotArr == null)
                {
                    SWLogger.Warn("No model annotations were inserted to drawing view.");
                    return null;
                }
                else
                {
                    // Cast is deferred. An element that is not an Annotation throws only when the
                    // caller enumerates, which happens outside this try, so that error is not
                    // wrapped as SWAPIException.
                    return objAnnotArr.Cast<SolidWorks.Interop.sldworks.Annotation>();
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        #endregion DrawingDoc

        #region DrawingDocument

        internal static object[] SW_GetAllSheetsAndViews(this DrawingDocument drawing)
        {
            try
            {
                // The as-cast gives null both when GetViews returns nothing and when it returns
                // something other than object[]; either case throws below.
                var oView = drawing._drawingDoc.GetViews() as object[];
                if (oView == null)
                {
                    throw new SWAPIException("Could not retrieve drawing views for this drawing!");

                }
                // The raw array is returned unchanged; it is not wrapped into DrawingSheet or
                // DrawingView objects as the single-view methods are.
                return oView;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }

        }

        internal static DrawingSheet SW_GetActiveSheet(this DrawingDocument drawing)
        {
            try
            {
                // The current sheet is whichever sheet the drawing has active at call time.
                // SW_PasteSheet relies on the same call to find a newly pasted sheet.
                var oSheet = drawing._drawingDoc.GetCurrentSheet();
                if (oSheet == null)
                {
                    throw new SWAPIException("Could not retrieve current sheet!");
                }

                // A null sheet throws above, so a returned wrapper always holds a sheet object.
                return new DrawingSheet(oSheet, drawing);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        #endregion DrawingDocument

        #region DrawingView
        /// <summary>
        /// Insert a break line for drawing view
        /// </summary>
        /// <param name="drawingView"></param>
        /// <param name="orientation"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        internal static bool SW_InsertBreakLine(this View drawingView, int orientation, double start, double end)
        {
            try
            {
                // Orientation and the start and end positions are passed unchanged, with a fixed
                // final argument. The created break object is dropped and only whether one came
                // back is reported.
                var breakLine = drawingView.InsertBreak(orientation, start, end, 2);
                if (breakLine == null)
                {
                    // A null break returns false instead of throwing, so callers must check the
                    // result. Exceptions from InsertBreak are still wrapped.
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Gets next drawing view for a drawing sheet
        /// </summary>
        /// <param name="drawingView"></param>
        /// <returns>Drawing view.</returns>
        internal static DrawingView SW_GetNextView(this DrawingView drawingView)
        {
            try
            {
                // GetNextView gives null after the last view. That ends a walk started with
                // SW_GetFirstView by returning null, not by throwing.
                var oNextView = drawingView._view.GetNextView();
                if (oNextView == null)
                {
                    return null;
                }

                // The new wrapper reuses the parent document held by the current wrapper, so every
                // view reached in one walk shares the same document.
                return new DrawingView(oNextView, drawingView._drawingDoc);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static string SW_GetViewName(this View drawingView)
        {
            try
            {
                // GetName2 gives the view's name; a name read here can be passed to
                // SW_ActivateView.
                return drawingView.GetName2();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static double SW_GetViewHeight(this View drawingView)
        {
            try
            {
                // The outline is read as a double array. The code treats indices 0 and 2 as the
                // two x bounds and 1 and 3 as the two y bounds, so height comes from the y pair.
                var outLine = drawingView.GetOutline() as double[];
                // The span is scaled by 1000 and rounded to a whole number. For example, an
                // outline of {0.01, 0.02, 0.157, 0.1234} gives |0.1234 − 0.02| = 0.1034, which
                // becomes 103.4 and rounds to 103. Math.Round rounds halves to even, so 102.5
                // gives 102. Abs keeps the result positive if the bounds come in the other order.
                return Math.Round(Math.Abs(outLine[3] - outLine[1]) * 1000);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static double SW_GetViewWidth(this View drawingView)
        {
            try
            {
                // A null or short outline array throws (NullReferenceException or
                // IndexOutOfRangeException) inside the try and comes back wrapped.
                var outLine = drawingView.GetOutline() as double[];
                // Width uses the x pair. With the same outline {0.01, 0.02, 0.157, 0.1234}, |0.157
                // − 0.01| = 0.147, times 1000 gives 147.
                return Math.Round(Math.Abs(outLine[2] - outLine[0]) * 1000);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_IsBroken(this View drawingView)
        {
            try
            {
                // IsBroken is read straight from the view; SW_BreakView and SW_UnBreakView change
                // this state.
                return drawingView.IsBroken();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        #endregion DrawingView

        #region ConfigurationManager

        internal static bool SW_GetConfigurationParams(this SolidWorks.Interop.sldworks.ConfigurationManager confMgr, string confName, out string[] keys, out string[] values)
        {
            try
            {
                // The interop call fills its out values as plain objects, so locals of type object
                // receive them before they are converted.
                object outKeys, outValues;
                var result = confMgr.GetConfigurationParams(confName, out outKeys, out outValues);
                // The as-casts give null whenever the returned objects are not string arrays, so
                // keys and values can be null even when the call itself did not throw. Check the
                // bool result first.
                keys = outKeys as string[];
                values = outValues as string[];
                return result;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_SetConfigurationParams(this SolidWorks.Interop.sldworks.ConfigurationManager confMgr, string confName, ref object keys, ref object values)
        {
            try
            {
                // The keys and values are passed by ref as objects, so any object the interop call
                // writes back replaces the caller's variables.
                return confMgr.SetConfigurationParams(confName, ref keys, ref values);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.Configuration SW_AddConfiguration(this SolidWorks.Interop.sldworks.ConfigurationManager confMgr, string name, string comment, string alternateName,
            int options, string parentConfigName, string description)
        {
            try
            {
                // All six arguments are passed through, including options as a raw int. A null
                // configuration is returned as is, not treated as a failure.
                return confMgr.AddConfiguration(name, comment, alternateName, options, parentConfigName, description);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion ConfigurationManager

        #region Face2

        /// <summary>
        /// Gets texture that applies directly to this face. 
        /// </summary>
        /// <param name="instance">Object instance</param>
        /// <param name="configName">
        /// Name of configuration that applies. (can be empty) 
        /// </param>
        /// <returns></returns>
        internal static Texture SW_GetTexture(this Face2 instance, string configName)
        {
            try
            {
                // configName may be empty according to the parameter doc. GetTexture returns the
                // texture set directly on this face, or null.
                var oTex = instance.GetTexture(configName);
                // A returned texture is wrapped in this library's Texture type; no texture gives
                // null, not an exception.
                return (oTex != null) ? new Texture(oTex) : null;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetTexture failed!", ex);
            }
        }
        #endregion Face2

        #region FeatureManager

        internal static SolidWorks.Interop.sldworks.RefPlane SW_InsertCoincidentRefPlane(this SolidWorks.Interop.sldworks.FeatureManager featureManager)
        {
            try
            {
                // All three reference constraints are Coincident with a zero value. No geometry is
                // passed, so the references the plane is built on come from the document's state,
                // such as the current selection, at call time.
                var rPlaneObj = featureManager.InsertRefPlane((int)swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident, 0,
                                                              (int)swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident, 0,
                                                              (int)swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident, 0);
                if (rPlaneObj == null)
                {
                    // A null result is turned into an exception here, which the catch then wraps;
                    // callers never receive a null plane.
                    throw new SWAPIException("FeatureManager InsertRefPlane returned null");
                }

                // The direct cast throws InvalidCastException if the created feature is not a
                // RefPlane.
                return (SolidWorks.Interop.sldworks.RefPlane)rPlaneObj;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion FeatureManager

        #region FeatureManager

        /// <summary>
        /// Creates cut extrusion.
        /// </summary>
        /// <param name="featureManager"></param>
        /// <param name="widthOfCut"></param>
        /// <param name="depthOfCut"></param>
        /// <param name="reverseDirection"></param>
        /// <returns>Feature or null if it did not create it</returns>
        internal static SolidWorks.Interop.sldworks.Feature SW_CreateFeatureCutThin(this SolidWorks.Interop.sldworks.FeatureManager featureManager, double widthOfCut, double depthOfCut, bool reverseDirection)
        {
            try
            {
                // Both directions get a blind end condition with the same depth, and
                // reverseDirection is passed through. widthOfCut becomes the thin-wall thickness
                // with the mid-plane thin-wall type. The remaining flags and values are fixed. The
                // created feature, or null if none was made, is returned unchecked.
                return featureManager.FeatureCutThin2(true, false, reverseDirection,
                                                        (int)swEndConditions_e.swEndCondBlind,
                                                        (int)swEndConditions_e.swEndCondBlind,
                                                        depthOfCut, depthOfCut,
                                                        false, false, false, false, 0, 0, false, false, false, false,
                                                        widthOfCut /* Thin feature thickness */,
                                                        0, 0, (int)swThinWallType_e.swThinWallMidPlane /* Thin feature type */, 0,
                                                        false,
                                                        0,
                                                        false, true, 0, 0,
                                                        false
                                                        );
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        /// <summary>
        /// Creates cut extrusion.
        /// </summary>
        /// <param name="featureManager"></param>
        /// <param name="depthOfExtrusion"></param>
        /// <param name="reverseDirection"></param>
        /// <returns>Feature or null</returns>
        internal static SolidWorks.Interop.sldworks.Feature SW_CreateFeatureCut(this SolidWorks.Interop.sldworks.FeatureManager featureManager, double depthOfExtrusion, bool reverseDirection)
        {
            try
            {
                // Cuts from the active sketch with blind end conditions and depthOfExtrusion in
                // both depth slots; all other arguments are fixed. A null result is returned to
                // the caller instead of being thrown.
                return featureManager.FeatureCut3(true, false, reverseDirection,
                                               (int)swEndConditions_e.swEndCondBlind,
                                               (int)swEndConditions_e.swEndCondBlind,
                                               depthOfExtrusion, depthOfExtrusion, false, false, false, false,
                                               0, 0, false, false, false, false, false, false, true, true, true, false, 0, 0, false);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Creates blind extrusion.
        /// </summary>
        /// <param name="featureManager"></param>
        /// <param name="depthOfExtrusion"></param>
        /// <param name="reverseDirection"></param>
        /// <returns>Feature or null</returns>
        internal static SolidWorks.Interop.sldworks.Feature SW_CreateBlindExtrusion(this SolidWorks.Interop.sldworks.FeatureManager featureManager, double depthOfExtrusion, bool reverseDirection)
        {
            try
            {
                // Builds a blind boss extrusion with the same pattern of arguments as
                // SW_CreateFeatureCut, using FeatureExtrusion3. Only depth and direction can vary,
                // and a null result is passed back unchecked.
                return featureManager.FeatureExtrusion3(true, false, reverseDirection,
                                               (int)swEndConditions_e.swEndCondBlind,
                                               (int)swEndConditions_e.swEndCondBlind,
                                               depthOfExtrusion, depthOfExtrusion, false, false, false, false,
                                               0, 0, false, false, false, false, false, true, true, 0, 0, false);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Creates linear pattern in the feature manager→insert→ pattern/mirror →linear pattern.
        /// The feature has to be selected when pattern 
        /// method is used.  
        /// </summary>
        internal static SolidWorks.Interop.sldworks.Feature SW_ComponentLinearPattern(this SolidWorks.Interop.sldworks.FeatureManager featureManager,
            uint num1, double spacing1, uint num2 = 1, double spacing2 = 1)
        {
            try
            {
                // The uint counts are cast to int without a checked context, so a count above
                // int.MaxValue wraps to a negative value. The defaults num2 = 1 and spacing2 = 1
                // ask for a single instance in the second direction. The two reference arguments
                // are null, so the pattern works on the current selection described in the
                // summary.
                return featureManager.FeatureLinearPattern4((int)num1, spacing1,
                                                              (int)num2, spacing2,
                                                              false, false,
                                                              null, null, false, false,
                                                              false,
                                                              false,
                                                              false,
                                                              false,
                                                              false,
                                                              false,
                                                              false,
                                                              false,
                                                              0, 0);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        #endregion FeatureManager

        #region Component2

        internal static SolidWorks.Interop.sldworks.Feature SW_FirstFeature(this Component2 component)
        {
            try
            {
                // This starts a feature walk on the component. Its result, possibly null, is
                // returned unchecked.
                return component.FirstFeature();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_FirstFeature failed!", ex);
            }
        }

        internal static bool SW_Select(this Component2 component, bool append, SelectData selectData)
        {
            try
            {
                // selectData?._selectData unwraps this library's SelectData and passes null when
                // the caller gives none. append is forwarded and the third argument is fixed at
                // false.
                return component.Select4(append, selectData?._selectData, false);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }

        internal static ModelDoc2 SW_GetModelDocument(this Component2 component)
        {
            try
            {
                // The direct cast to ModelDoc2 lets null through, for example when the component
                // has no loaded model, and throws InvalidCastException for any other type.
                return (ModelDoc2)component.GetModelDoc2();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }
        #endregion Component2


        #region AssemblyDoc
        internal static object[] SW_AddComponents(this AssemblyDoc assemblyDoc, string[] names, double[] transforms,
         string[] coordSystemNames)
        {
            try
            {
                // Each component needs 16 transform values, so transforms must hold exactly
                // names.Length * 16 doubles. For example, 3 names need 48 values and 47 throws.
                // The product is computed as a double, so it cannot overflow int. coordSystemNames
                // is not checked here.
                if ((double)names.Length * 16 != transforms.Length)
                {
                    throw new SWAPIException("Paths and Transforms size mismatch!");
                }

                // The direct cast lets a null result through, so callers may get null instead of
                // an array of the added components.
                return (object[])assemblyDoc.AddComponents3(names, transforms, coordSystemNames);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_AddComponents failed!", ex);
            }
        }

        internal static IEnumerable<Component2> SW_GetComponents(this AssemblyDoc assemblyDoc, bool topLevel)
        {
            try
            {
                // topLevel is passed through, so whether nested subassembly components are
                // included is decided by the interop call.
                var components = (object[])assemblyDoc.GetComponents(topLevel);
                // A null array becomes an empty sequence. Cast is deferred, so a wrong element
                // type throws only during the caller's enumeration, outside this try.
                return components?.Cast<Component2>() ?? Enumerable.Empty<Component2>();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetComponents failed!", ex);
            }
        }

        internal static void SW_FixComponent(this AssemblyDoc assemblyDoc)
        {
            try
            {
                // FixComponent takes no arguments, so the components it acts on are decided by the
                // assembly's state, such as the current selection.
                assemblyDoc.FixComponent();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_FixComponent failed!", ex);
            }
        }

        internal static void SW_UnfixComponent(this AssemblyDoc assemblyDoc)
        {
            try
            {
                // Mirrors SW_FixComponent and takes its targets from the assembly's state in the
                // same way.
                assemblyDoc.UnfixComponent();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_UnfixComponent failed!", ex);
            }
        }

        #endregion AssemblyDoc

        #region Configuration

        internal static void SW_GetParameters(this SolidWorks.Interop.sldworks.Configuration configuration, out object keys, out object values)
        {
            try
            {
                // keys and values come out as loosely typed objects, unlike
                // SW_GetConfigurationParams, which casts them to string arrays; the caller does
                // the casting here.
                configuration.GetParameters(out keys, out values);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetParameters failed!", ex);
            }
        }

        internal static void SW_SetParameters(this SolidWorks.Interop.sldworks.Configuration configuration, string[] keys, ref string[] values)
        {
            try
            {
                // The interop call takes its arrays as ref object, so the string arrays are
                // assigned to object locals and those locals are passed by reference.
                object objKeys = keys;
                object objVals = values;
                configuration.SetParameters(ref objKeys, ref objVals);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetParameters failed!", ex);
            }
        }

        internal static void SW_AddCustomProperty(this SolidWorks.Interop.sldworks.Configuration configuration,
            string fieldName, CustomInfoType fieldType,
            string fieldValue, CustomPropertyAddOption overwrite)
        {
            try
            {
                // fieldType and overwrite are this library's enums cast to int, so their values
                // must line up with the interop constants. The call returns a result code instead
                // of throwing on rejection.
                var propAdded = configuration.CustomPropertyManager.Add3(fieldName, (int)fieldType,
                fieldValue, (int)overwrite);

                // Only AddedOrChanged and MismatchAgainstExistingType count as success. Any other
                // code throws, and the catch wraps that exception as well.
                switch (propAdded)
                {
                    case ((int)swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstExistingType):
                    case ((int)swCustomInfoAddResult_e.swCustomInfoAddResult_AddedOrChanged):
                        break;
                    default:
                        throw new SWAPIException($"Failed to add custom property {configuration.Name}, " +
                            $"{fieldName}-{fieldValue}");
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetParameters failed!", ex);
            }
        }

        #endregion Configuration

        #region Feature

        internal static SW_API.Feature ToPublic(this SolidWorks.Interop.sldworks.Feature instance, SldWorks swInstance)
        {
            try
            {
                // The feature's type name picks which wrapper is built below; every wrapper gets
                // the same interop feature and application instance.
                var typeName = instance.GetTypeName2();

                // Only four type names map to concrete wrappers. Any other name, including null (a
                // null string in a switch falls to default), yields UnknownFeature, so a non-null
                // wrapper comes back whenever GetTypeName2 succeeds.
                switch (typeName)
                {
                    case "LocalLPattern":
                        return new ComponentLinearPattern(instance, swInstance);
                    case "Extrusion":
                        return new Extrude(instance, swInstance);
                    case "Cut":
                        return new Cut(instance, swInstance);
                    case "CutThin":
                        return new CutThin(instance, swInstance);
                    default:
                        return new UnknownFeature(instance, swInstance);
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }



        }

        internal static bool SW_ModifyDefinition(this SolidWorks.Interop.sldworks.Feature instance,
            SolidWorks.Interop.sldworks.LocalLinearPatternFeatureData data, ModelDoc2 topDoc, Component2 component)
        {
            try
            {
                // The linear pattern definition data is applied with the top document and
                // component exactly as given, and the bool result is returned unchecked.
                return instance.ModifyDefinition(data, topDoc, component);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetDefinition failed!", ex);
            }
        }

        internal static bool SW_Select(this SolidWorks.Interop.sldworks.Feature instance, bool append, int mark)
        {
            try
            {
                // append and mark are forwarded to Select2; the selection made here is what calls
                // such as SW_ComponentLinearPattern work on.
                return instance.Select2(append, mark);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }

        internal static swFeatureEditStatus_e SW_GetEditStatus(this SolidWorks.Interop.sldworks.Feature instance)
        {
            try
            {
                // The int is cast straight to the enum, so a value with no named member still
                // comes back as an enum value instead of failing.
                return (swFeatureEditStatus_e)instance.GetEditStatus();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetEditStatus failed!", ex);
            }
        }

        internal static string SW_GetNameForSelection(this SolidWorks.Interop.sldworks.Feature instance, out string selectType)
        {
            try
            {
                // selectType is filled by the interop call; together with the returned name it can
                // be passed to SW_SelectByID.
                return instance.GetNameForSelection(out selectType);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetNameForSelection failed!", ex);
            }
        }

        internal static string SW_GetTypeName(this SolidWorks.Interop.sldworks.Feature instance)
        {
            try
            {
                // The same call ToPublic uses to pick a wrapper; this returns the raw type name.
                return instance.GetTypeName2();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetNameForSelection failed!", ex);
            }
        }

        internal static object SW_GetSpecificFeature(this SolidWorks.Interop.sldworks.Feature instance)
        {
            try
            {
                // GetSpecificFeature2 returns an untyped object that the caller must cast to the
                // interface matching the feature's type.
                return instance.GetSpecificFeature2();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetSpecificFeature failed!", ex);
            }
        }


        /// <summary>
        /// Sets suppression state of this feature.
        /// </summary>
        /// <param name="action">
        /// Suppression action to apply to the feature.
        /// </param>
        /// <param name="opts"></param>
        /// <param name="configurationNames"></param>
        /// <returns></returns>
        internal static bool SW_SetSuppression(this SolidWorks.Interop.sldworks.Feature instance, 
            swFeatureSuppressionAction_e action,
            swInConfigurationOpts_e opts,
            string[] configurationNames = null)
        {
            try
            {
                // action and opts are cast to int. configurationNames defaults to null and is
                // passed through, and opts decides which configurations the change covers.
                return instance.SetSuppression2((int)action, (int)opts, configurationNames);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_SetSuppression failed!", ex);
            }
        }

        /// <summary>
        /// Gets suppression state of this feature.
        /// </summary>
        /// <returns>True if this feature is currently suppressed, false if not.</returns>
        internal static bool[] SW_IsSuppressed(this SolidWorks.Interop.sldworks.Feature instance, 
            swInConfigurationOpts_e opts,
            string[] configurationNames = null)
        {
            try
            {
                // The as-cast gives null if the result is not a bool array, so callers must
                // null-check before indexing.
                return instance.IsSuppressed2((int)opts, configurationNames) as bool[];
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_IsSuppressed failed!", ex);
            }
        }
        #endregion Feature

        #region MathPoint

        internal static SolidWorks.Interop.sldworks.MathPoint SW_MultiplyTransform(this SolidWorks.Interop.sldworks.MathPoint instance, MathTransform mt)
        {
            try
            {
                // mt._mathTransform unwraps this library's MathTransform. The product is a new
                // MathPoint, and a null product throws below before being wrapped.
                var mPoint = (SolidWorks.Interop.sldworks.MathPoint)instance.MultiplyTransform(mt._mathTransform);
                if (mPoint == null)
                {
                    throw new SWAPIException("SW API - MathPoint::MultiplyTransform failed!");
                }

                return mPoint;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateTransform failed!", ex);
            }
        }

        #endregion

        #region MathUtility

        internal static SolidWorks.Interop.sldworks.MathTransform SW_CreateTransform(this SolidWorks.Interop.sldworks.MathUtility instance, double[] transform)
        {
            try
            {
                // The transform array is passed straight to CreateTransform; its length and layout
                // must suit that call. A null result is turned into an exception.
                SolidWorks.Interop.sldworks.MathTransform mathTransform = (SolidWorks.Interop.sldworks.MathTransform)instance.CreateTransform(transform);
                if (mathTransform == null)
                {
                    throw new SWAPIException("SW API - MathTransform::CreateTransform failed!");
                }

                return mathTransform;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateTransform failed!", ex);
            }
        }


        internal static SolidWorks.Interop.sldworks.MathPoint SW_CreatePoint(this SolidWorks.Interop.sldworks.MathUtility instance, double[] point)
        {
            try
            {
                // The point coordinates go straight to CreatePoint. A null result throws here and
                // is wrapped by the catch.
                SolidWorks.Interop.sldworks.MathPoint mathPoint = (SolidWorks.Interop.sldworks.MathPoint)instance.CreatePoint(point);
                if (mathPoint == null)
                {
                    throw new SWAPIException("SW API - MathTransform::CreatePoint failed!");
                }

                return mathPoint;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreatePoint failed!", ex);
            }
        }

        #endregion

        #region SelectionMgr
        internal static SolidWorks.Interop.sldworks.SelectData SW_CreateSelectData(this SelectionMgr selectionManager)
        {
            try
            {
                // The interop SelectData returned here is what this library's SelectData wrapper
                // holds in its _selectData field for the SW_Select overloads.
                return selectionManager.CreateSelectData();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateSelectData failed!", ex);
            }
        }
        #endregion SelectionMgr

        #region SketchContour

        internal static bool SW_Select(this SolidWorks.Interop.sldworks.SketchContour contour, bool append, SelectData selectData)
        {
            try
            {
                // This overload calls Select2, with no third argument, unlike the Select4 calls on
                // components, points and segments; a null SelectData passes null through.
                return contour.Select2(append, selectData?._selectData);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }
        #endregion SketchContour

        #region SketchManager

        internal static bool SW_CreateSketchPlane(this SolidWorks.Interop.sldworks.SketchManager sketchManager, swConstraintType_e relation1,
            swConstraintType_e relation2, swConstraintType_e relation3)
        {
            try
            {
                // The three constraint enums are cast to int and passed in order; the bool result
                // is returned as is.
                return sketchManager.CreateSketchPlane((int)relation1, (int)relation2, (int)relation3);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("CreateSketchPlane failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.Sketch SW_InsertSketch(this SolidWorks.Interop.sldworks.SketchManager sketchManager)
        {
            try
            {
                // InsertSketch(true) enters the sketch and ActiveSketch is read afterwards, so the
                // returned sketch is the one just entered, or null if none became active.
                // SW_CloseSketch makes the same call with false, so the two are used as a pair
                // around entity creation.
                sketchManager.InsertSketch(true);
                return sketchManager.ActiveSketch;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_InsertSketch failed!", ex);
            }
        }

        internal static void SW_CloseSketch(this SolidWorks.Interop.sldworks.SketchManager sketchManager)
        {
            try
            {
                // Ends sketch editing started by SW_InsertSketch; nothing is returned.
                sketchManager.InsertSketch(false);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CloseSketch failed!", ex);
            }
        }
        internal static SolidWorks.Interop.sldworks.Sketch SW_Insert3DSketch(this SolidWorks.Interop.sldworks.SketchManager sketchManager)
        {
            try
            {
                // The 3D counterpart of SW_InsertSketch. It reads ActiveSketch afterwards and
                // pairs with SW_Close3DSketch.
                sketchManager.Insert3DSketch(true);
                return sketchManager.ActiveSketch;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Insert3DSketch failed!", ex);
            }
        }

        internal static void SW_Close3DSketch(this SolidWorks.Interop.sldworks.SketchManager sketchManager)
        {
            try
            {
                // Ends the 3D sketch opened by SW_Insert3DSketch through the same call with false.
                sketchManager.Insert3DSketch(false);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Close3DSketch failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchPoint SW_CreatePoint(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 point)
        {
            try
            {
                // The Vector3's X, Y and Z are passed unchanged, and the created point, or null,
                // is returned.
                return sketchManager.CreatePoint(point.X, point.Y, point.Z);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreatePoint failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchLine SW_CreateLine(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 startPoint, Vector3 endPoint)
        {
            try
            {
                // The as-cast gives null both when no segment is created and when the segment is
                // not a SketchLine; no exception is raised for either case.
                return sketchManager.CreateLine(startPoint.X, startPoint.Y, startPoint.Z, endPoint.X, endPoint.Y, endPoint.Z) as SolidWorks.Interop.sldworks.SketchLine;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateLine failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchLine SW_CreateCenterLine(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 startPoint, Vector3 endPoint)
        {
            try
            {
                // Same call as SW_CreateLine, but the result is checked and then changed into a
                // construction line before being returned.
                var sketchSegment = sketchManager.CreateLine(startPoint.X, startPoint.Y, startPoint.Z, endPoint.X, endPoint.Y, endPoint.Z);
                if (sketchSegment == null)
                {
                    throw new SWAPIException("CreateCenterLine failed to create construction line!");
                }
                // Setting ConstructionGeometry turns the new segment into construction geometry.
                // This happens before the type check, so a non-line segment is still changed
                // before the exception below.
                sketchSegment.ConstructionGeometry = true;
                // Here GetType is the sketch segment's own type query, not object.GetType. Any
                // segment that is not a line throws, and the catch wraps it.
                if (sketchSegment.GetType() != (int)swSketchSegments_e.swSketchLINE)
                {
                    throw new SWAPIException("Result sketch segment type is not sketch line!");
                }

                return sketchSegment as SolidWorks.Interop.sldworks.SketchLine;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateCenterLine failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchArc SW_CreatePerimeterCircle(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // Only the X and Y of the three points are passed to PerimeterCircle, so their Z
            // values are ignored. The as-cast gives null if the result is not a SketchArc.
            try
            {
                // CreatePerimeterCircle returns sketch segment type that is sketch arc
                return sketchManager.PerimeterCircle(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y) as SolidWorks.Interop.sldworks.SketchArc;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreatePerimeterCircle failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchArc SW_CreateCircleByRadius(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 center, double radius)
        {
            try
            {
                // The circle is built from the center and radius. A null or non-arc result throws
                // below instead of being returned.
                SolidWorks.Interop.sldworks.SketchArc arc = sketchManager.CreateCircleByRadius(
                    center.X, center.Y, center.Z, radius) as SolidWorks.Interop.sldworks.SketchArc;
                if (arc == null)
                {
                    throw new SWAPIException($"Failed to create circly by radious: {center} {radius}");
                }
                return arc;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateCircleByRadius failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchArc SW_CreateCircle(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 center, Vector3 circlePoint)
        {
            try
            {
                // The second point sets the radius as a point on the circle. A null result is
                // returned as is, not thrown.
                return sketchManager.CreateCircle(
                    center.X, center.Y, center.Z, circlePoint.X, circlePoint.Y, circlePoint.Z) as SolidWorks.Interop.sldworks.SketchArc;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateCircle failed!", ex);
            }
        }
        internal static SolidWorks.Interop.sldworks.SketchArc SW_CreateArc(this SolidWorks.Interop.sldworks.SketchManager sketchManager, Vector3 center, Vector3 start, Vector3 end, short direction)
        {
            try
            {
                // direction is passed through as a short and decides which way the arc runs from
                // start to end; a null result is returned unchecked.
                return sketchManager.CreateArc(center.X, center.Y, center.Z,
                    start.X, start.Y, start.Z,
                    end.X, end.Y, end.Z, direction) as SolidWorks.Interop.sldworks.SketchArc;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CreateArc failed!", ex);
            }
        }
        #endregion SketchManager

        #region SketchPoint

        internal static int[] SW_GetID(this SolidWorks.Interop.sldworks.SketchPoint sketchPoint)
        {
            try
            {
                // The returned ID array is the same kind SW_GetSketchContour combines into its
                // identifier strings.
                return sketchPoint.GetID();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetID failed!", ex);
            }
        }

        internal static bool SW_Select(this SolidWorks.Interop.sldworks.SketchPoint sketchPoint, bool append, SelectData selectData)
        {
            try
            {
                // A null SelectData wrapper passes null to Select4; append is forwarded.
                return sketchPoint.Select4(append, selectData?._selectData);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }
        #endregion SketchPoint

        #region SketchSegment

        internal static int[] SW_GetID(this SolidWorks.Interop.sldworks.SketchSegment sketchSegment)
        {
            try
            {
                // The first two ID entries are what SW_GetSketchContour joins when it builds a
                // segment's identifier.
                return sketchSegment.GetID();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetID failed!", ex);
            }
        }

        internal static bool SW_Select(this SolidWorks.Interop.sldworks.SketchSegment sketchSegment, bool append, SelectData selectData)
        {
            try
            {
                // Same pattern as the SketchPoint overload: the wrapper is unwrapped with a
                // null-conditional and the bool result is returned.
                return sketchSegment.Select4(append, selectData?._selectData);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Select failed!", ex);
            }
        }

        #endregion SketchSegment

        #region Sketch

        internal static bool SW_Is3D(this SolidWorks.Interop.sldworks.Sketch sketch)
        {
            try
            {
                // Is3D tells apart sketches opened with SW_InsertSketch from those opened with
                // SW_Insert3DSketch.
                return sketch.Is3D();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_Is3D failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchContour SW_GetSketchContour(this SolidWorks.Interop.sldworks.Sketch sketch, string ssUniqueId)
        {
            try
            {
                // The sketch is cast to Feature to read its name. If the object is not a Feature,
                // the as-cast gives null and reading Name throws inside the try.
                var nm = (sketch as SolidWorks.Interop.sldworks.Feature).Name;
                // Every contour and every segment in it is scanned in order, and the first match
                // returns its contour. The foreach casts each element of the returned arrays.
                foreach (SolidWorks.Interop.sldworks.SketchContour skContour in sketch.GetSketchContours())
                {
                    foreach (SolidWorks.Interop.sldworks.SketchSegment skSketchSegment in skContour.GetSketchSegments())
                    {
                        int[] ids = skSketchSegment.GetID();
                        var sketchSegType = string.Empty;
                        // Only lines and arcs produce an identifier. Any other segment type
                        // throws, which ends the whole search even if a later contour would match.
                        switch ((swSketchSegments_e)skSketchSegment.GetType())
                        {
                            case swSketchSegments_e.swSketchLINE:
                                sketchSegType = nameof(swSketchSegments_e.swSketchLINE);
                                break;
                            case swSketchSegments_e.swSketchARC:
                                sketchSegType = nameof(swSketchSegments_e.swSketchARC);
                                break;
                            default:
                                throw new SWAPIException("Not yet implemented!");
                        }

                        // The identifier is the segment type name, the sketch name and the first
                        // two IDs joined with no separator between them. For example, a line in a
                        // sketch named S with IDs {5, 12} gives "swSketchLINE-S-512".
                        var id1id2 = $"{sketchSegType}-{nm}-{Convert.ToString(ids[0]) + Convert.ToString(ids[1])}";
                        if (id1id2 == ssUniqueId)
                        {
                            return skContour;
                        }
                    }
                }
                // No match in any contour returns null instead of throwing.
                return null;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetSketchContour failed!", ex);
            }
        }

        internal static swSketchCheckFeatureStatus_e SW_CheckFeatureUse(this SolidWorks.Interop.sldworks.Sketch sketch,
            swSketchCheckFeatureProfileUsage_e featureType, out int openContoursCount, out int closedContoursCount)
        {
            try
            {
                // The counts are passed by ref to CheckFeatureUse, so they are set to zero first
                // and then filled in by that call.
                openContoursCount = 0;
                closedContoursCount = 0;
                // featureType is cast to int and the int result is cast back to the status enum;
                // the two counts come back through the out parameters.
                return (swSketchCheckFeatureStatus_e)sketch.CheckFeatureUse((int)featureType, ref openContoursCount, ref closedContoursCount);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetSketchContour failed!", ex);
            }
        }

        #endregion Sketch

        #region PartDoc

        /// <summary>
        /// Gets feature using its name.
        /// </summary>
        /// <param name="part">
        /// Object instance.
        /// </param>
        /// <param name="name">
        /// Name of the feature.
        /// </param>
        /// <returns>Feature</returns>
        internal static SolidWorks.Interop.sldworks.Feature SW_FeatureByName(this PartDoc part, string name)
        {
            try
            {
                // The direct cast lets a null result through when no feature has that name, and
                // throws InvalidCastException for any other type.
                return (SolidWorks.Interop.sldworks.Feature)part.FeatureByName(name);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_FeatureByName failed!", ex);
            }
        }
        #endregion PartDoc

        #region ModelDocument

        internal static bool SW_SetUserPreference(this ModelDocument modelDoc, 
            swUserPreferenceToggle_e pref, 
            bool value,
            swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            try
            {
                // This sets a toggle on this document through its Extension, unlike
                // SW_SetUserPreferenceToggle, which works at application level. option defaults to
                // no specific detailing option.
                return modelDoc._modelDoc.Extension.SetUserPreferenceToggle((int)pref, (int)option, value);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_SetUserPreferenceDouble(this ModelDocument modelDoc,
            swUserPreferenceDoubleValue_e pref,
            double value,
            swUserPreferenceOption_e option = swUserPreferenceOption_e.swDetailingNoOptionSpecified)
        {
            try
            {
                // Same as SW_SetUserPreference but for a double-valued document preference; the
                // bool result is returned unchecked.
                return modelDoc._modelDoc.Extension.SetUserPreferenceDouble((int)pref, (int)option, value);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.DisplayDimension SW_AddDimension(this ModelDocument modelDoc, Vector3 pos, DimensionType dimensionType)
        {
            // Declared outside the try so the finally block can restore it. If reading the
            // preference throws, it stays false and the finally writes false.
            bool isInputDimEnabled = false;
            try
            {
                // The current value is saved first and the toggle is then turned off for this
                // call; the finally block puts the saved value back.
                isInputDimEnabled = modelDoc.SWInstance.GetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate);
                modelDoc.SWInstance.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, false);
                SolidWorks.Interop.sldworks.DisplayDimension dim;
                // HorLinearDimension and VertLinearDimension get their own calls. Every other
                // DimensionType falls to the default AddDimension2, and all three place the
                // dimension at pos.
                switch (dimensionType)
                {
                    case DimensionType.HorLinearDimension:
                        dim = (SolidWorks.Interop.sldworks.DisplayDimension)modelDoc._modelDoc.AddHorizontalDimension2(pos.X, pos.Y, pos.Z);
                        break;
                    case DimensionType.VertLinearDimension:
                        dim = (SolidWorks.Interop.sldworks.DisplayDimension)modelDoc._modelDoc.AddVerticalDimension2(pos.X, pos.Y, pos.Z);
                        break;
                    default:
                        dim = (SolidWorks.Interop.sldworks.DisplayDimension)modelDoc._modelDoc.AddDimension2(pos.X, pos.Y, pos.Z);
                        break;
                }

                if (dim == null)
                {
                    // A null dimension throws here and is wrapped by the catch, while the finally
                    // block still restores the preference.
                    throw new SWAPIException("Failed to add dimension!");
                }
                return dim;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
            finally
            {
                // Runs after both success and failure, so the application preference always ends
                // at the value read before the call, or false if that read failed.
                modelDoc.SWInstance.SetUserPreferenceToggle(swUserPreferenceToggle_e.swInputDimValOnCreate, isInputDimEnabled);
            }
        }

        internal static SolidWorks.Interop.sldworks.Note SW_InsertNote(this ModelDoc2 modelDoc, string text)
        {
            try
            {
                // The direct cast lets a null result reach the check below, which turns it into an
                // exception.
                var note = (SolidWorks.Interop.sldworks.Note)modelDoc.InsertNote(text);
                if (note == null)
                {
                    throw new SWAPIException("Insert note failed!");
                }

                return note;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_IsAssembly(this ModelDoc2 modelDoc)
        {
            try
            {
                // Here GetType is ModelDoc2's document type query, returning an int that is cast
                // to swDocumentTypes_e, not object.GetType.
                if ((swDocumentTypes_e)modelDoc.GetType() == swDocumentTypes_e.swDocASSEMBLY)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_IsPart(this ModelDoc2 modelDoc)
        {
            try
            {
                // Same document type test as SW_IsAssembly, against the part type.
                if ((swDocumentTypes_e)modelDoc.GetType() == swDocumentTypes_e.swDocPART)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_IsDrawing(this ModelDoc2 modelDoc)
        {
            try
            {
                // Same test against the drawing type; exactly one of the three helpers is true for
                // a part, assembly or drawing.
                if ((swDocumentTypes_e)modelDoc.GetType() == swDocumentTypes_e.swDocDRAWING)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static string SW_GetTitle(this ModelDoc2 modelDoc)
        {
            try
            {
                // The title comes straight from the document, with no null or empty check.
                return modelDoc.GetTitle();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static string SW_GetPathName(this ModelDoc2 modelDoc)
        {
            try
            {
                // The path is returned unchanged; SW_Save also uses it in its error message.
                return modelDoc.GetPathName();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_ForceRebuild(this ModelDoc2 modelDoc, bool topLevelOnly)
        {
            try
            {
                // topLevelOnly is forwarded to ForceRebuild3; SW_OpenSWDoc makes the same call
                // with false when a file needs regeneration.
                return modelDoc.ForceRebuild3(topLevelOnly);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_Rebuild(this ModelDoc2 modelDoc)
        {
            try
            {
                // EditRebuild3 takes no arguments, unlike SW_ForceRebuild; its bool result is
                // returned.
                return modelDoc.EditRebuild3();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_Save(this ModelDoc2 modelDoc)
        {
            try
            {
                int errors = 0, warnings = 0;
                // Saves silently. errors and warnings start at zero and are filled by reference.
                bool svRes = modelDoc.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref errors, ref warnings);
                // Any non-zero error code throws, with the code shown as a swFileSaveError_e name.
                // Warnings are not checked, and a false result with zero errors is returned
                // instead of thrown.
                if (errors != 0)
                {
                    throw new SWAPIException($"SW_Save {modelDoc.GetPathName()} failed with error: " + (swFileSaveError_e)errors);
                }
                return svRes;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_SaveAs(this ModelDoc2 md2, string savePath, int options,
            swSaveAsVersion_e version = swSaveAsVersion_e.swSaveAsCurrentVersion)
        {
            try
            {
                int iError = 0, iWarning = 0;
                // Saves to savePath with the given version, current by default, and the caller's
                // options; no extra export data is passed.
                var ret = md2.Extension.SaveAs(savePath, (int)version, options, null,  ref iError, ref iWarning);
                // A false result throws with both codes shown as enum names. Success always
                // returns true, so the bool return only ever carries true.
                if (!ret)
                {
                    var swError = (swFileSaveError_e)iError;
                    var swWarning = (swFileSaveWarning_e)iWarning;
                    throw new SWAPIException($"Failed to save {savePath}!\n Error {swError.ToString()},\n Warning {swWarning.ToString()}");
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static void SW_ViewZoomtofit(this ModelDoc2 modelDoc)
        {
            try
            {
                // ViewZoomtofit2 changes only the document's display; nothing is returned.
                modelDoc.ViewZoomtofit2();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.Feature SW_FirstFeature(this ModelDoc2 modelDoc)
        {
            try
            {
                // The direct cast lets a null result through, which marks a document with no
                // features.
                return (SolidWorks.Interop.sldworks.Feature)modelDoc.FirstFeature();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.SketchManager SW_GetSketchManager(this ModelDoc2 modelDoc)
        {
            try
            {
                // The sketch manager returned here is the receiver for the SketchManager
                // extensions above.
                return modelDoc.SketchManager;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.FeatureManager SW_GetFeatureManager(this ModelDoc2 modelDoc)
        {
            try
            {
                // The feature manager returned here is the receiver for the extrusion, cut, plane
                // and pattern helpers above.
                return modelDoc.FeatureManager;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SelectionMgr SW_GetSelectionManager(this ModelDoc2 modelDoc)
        {
            try
            {
                // The direct cast throws InvalidCastException if the property returns some other
                // type.
                return (SelectionMgr)modelDoc.SelectionManager;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.ConfigurationManager SW_GetConfigurationManager(this ModelDoc2 modelDoc)
        {
            try
            {
                // The returned manager is the receiver for SW_GetConfigurationParams,
                // SW_SetConfigurationParams and SW_AddConfiguration.
                return modelDoc.ConfigurationManager;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static object[] SW_GetConfigurationNames(this ModelDoc2 modelDoc)
        {
            try
            {
                // The as-cast gives null if the names do not come back as object[]; the elements
                // are left uncast.
                return modelDoc.GetConfigurationNames() as object[];
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.Configuration SW_AddConfiguration(this ModelDoc2 modelDoc, string configurationName)
        {
            try
            {
                // The configuration gets empty comment and alternate name strings and a fixed
                // options value. The direct cast lets null through when no configuration is added.
                return (SolidWorks.Interop.sldworks.Configuration)modelDoc.AddConfiguration3(
                                   configurationName, "", "",
                                   4);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static bool SW_SelectByID(this ModelDoc2 modelDoc, string name, string type,
                bool append, int mark)
        {
            try
            {
                // Selects by name and type alone: the coordinates are all zero, no callout is
                // passed and the final option is zero. append and mark are forwarded.
                return modelDoc.Extension.SelectByID2(name, type, 0, 0, 0,
                append, mark, null, 0);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static int SW_SetBendState(this ModelDoc2 modelDoc, int bendState)
        {
            try
            {
                var retVal = 0;
                // SetBendState is called only when the requested state differs from the current
                // one. When they already match, 0 is returned without calling it, so 0 from this
                // method can also mean nothing changed.
                if (modelDoc.GetBendState() != bendState)
                {
                    retVal = modelDoc.SetBendState(bendState);
                }

                return retVal;
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        internal static int SW_GetBendState(this ModelDoc2 modelDoc)
        {
            try
            {
                // Reads the same state that SW_SetBendState compares against before changing it.
                return modelDoc.GetBendState();
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }
        #endregion ModelDocument

        #region SldWorks

        internal static PartDoc SW_NewPart(this SolidWorks.Interop.sldworks.SldWorks instance)
        {
            try
            {
                // The default part template path comes from the application's preferences and must
                // exist as a file before a new document is created.
                var defTemplPath = instance.GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swDefaultTemplatePart);
                if (!System.IO.File.Exists(defTemplPath))
                {
                    // This FileNotFoundException is thrown inside the try, so callers get it as
                    // the inner exception of a SWAPIException, not as a FileNotFoundException.
                    throw new System.IO.FileNotFoundException("Cannot find default part template!");
                }

                // The template path is passed with A4 paper size and zero width and height.
                var docObj = instance.NewDocument(defTemplPath,
                    (int)swDwgPaperSizes_e.swDwgPaperA4size,
                    0, 0);

                if (docObj == null)
                {
                    throw new SWAPIException("NewDocument failed to create part doc!");
                }

                // The direct cast throws InvalidCastException if the new document is not a part.
                return (PartDoc)docObj;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_NewPart failed!", ex);
            }

        }

        internal static AssemblyDoc SW_NewAssembly(this SolidWorks.Interop.sldworks.SldWorks instance)
        {
            try
            {
                var defTemplPath = instance.GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swDefaultTemplateAssembly);
                if (!System.IO.File.Exists(defTemplPath))
                {
                    throw new System.IO.FileNotFoundException("Cannot find default assembly path!");
                }

                // Unlike SW_NewPart, this uses an as-cast, so a document of another type becomes
                // null and throws below instead of raising InvalidCastException.
                var docObj = instance.NewDocument(defTemplPath,
                    (int)swDwgPaperSizes_e.swDwgPaperA4size,
                    0, 0) as AssemblyDoc;

                if (docObj == null)
                {
                    throw new SWAPIException("NewDocument failed to create assembly doc!");
                }

                return docObj;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_NewAssembly failed!", ex);
            }
        }

        internal static DrawingDoc SW_NewDrawing(this SolidWorks.Interop.sldworks.SldWorks instance)
        {
            try
            {
                // Unlike the part and assembly helpers, the drawing template path is not checked
                // with File.Exists first, so a bad path shows up only through the null check
                // below.
                var defTemplPath = instance.GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swDefaultTemplateDrawing);

                var docObj = instance.NewDocument(defTemplPath,
                    (int)swDwgPaperSizes_e.swDwgPaperA4size,
                    0, 0) as DrawingDoc;

                if (docObj == null)
                {
                    throw new SWAPIException("NewDocument failed to create drawing doc!");
                }

                return docObj;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_NewDrawing failed!", ex);
            }
        }
        /// <summary>
        /// Open a SW document.
        /// </summary>
        /// <param name="path">Document file path</param>
        /// <param name="configurationName">Name of the configuration</param>
        /// <param name="docOption"></param>
        /// <returns>ModelDoc2.</returns>
        internal static ModelDoc2 SW_OpenSWDoc(this SolidWorks.Interop.sldworks.SldWorks instance, string path, string configurationName,
            int docOption = (int)swOpenDocOptions_e.swOpenDocOptions_Silent)
        {
            try
            {
                // The document type is chosen from the lower-cased extension, so ".SLDPRT" and
                // ".sldprt" are treated the same. A path with no extension gives an empty string
                // and falls to the default throw. A null path makes GetExtension return null, and
                // ToLower then throws inside the try.
                var fileExtension = System.IO.Path.GetExtension(path).ToLower();
                swDocumentTypes_e documentType = swDocumentTypes_e.swDocNONE;
                switch (fileExtension)
                {
                    case (".sldprt"):
                        documentType = swDocumentTypes_e.swDocPART;
                        break;
                    case (".sldasm"):
                        documentType = swDocumentTypes_e.swDocASSEMBLY;
                        break;
                    case (".slddrw"):
                        // Set default drawing configuration!
                        configurationName = null;
                        documentType = swDocumentTypes_e.swDocDRAWING;
                        break;
                    default:
                        throw new SWAPIException("Document type is not supported for extension: " + fileExtension);
                }

                int errors = 0;
                int warnings = 0;
                // errors and warnings start at zero and are filled by reference; they drive the
                // fallback, the logging and the rebuild below.
                ModelDoc2 swDoc = instance.OpenDoc6(path, (int)documentType, docOption,
                                                     configurationName, ref errors, ref warnings);
                // If opening returns null but the AlreadyOpen warning bit is set, the open
                // document is activated instead. ActivateDoc3 writes into the same errors
                // variable, so its code replaces the one from OpenDoc6.
                if (swDoc == null && (warnings & (int)swFileLoadWarning_e.swFileLoadWarning_AlreadyOpen) > 0)
                {
                    bool isSilent = true;
                    swDoc = instance.ActivateDoc3(path, isSilent, docOption, ref errors) as ModelDoc2;
                }

                swFileLoadError_e swErr = (swFileLoadError_e)errors;
                swFileLoadWarning_e swWarn = (swFileLoadWarning_e)warnings;

                // Logs unless there are no errors and the warnings are zero or exactly ReadOnly.
                // ReadOnly combined with any other warning bit is still logged, and logging does
                // not stop the method.
                if (errors != 0 || (warnings != 0 && warnings != (int)swFileLoadWarning_e.swFileLoadWarning_ReadOnly))
                {
                    SWLogger.Warn($"There was a problem opening file {path} \nError {swErr.ToString()} \nWarning {swWarn.ToString()}");
                }

                // A document flagged as needing regeneration is rebuilt once with
                // ForceRebuild3(false) before being returned.
                if (swDoc != null && (warnings & (int)swFileLoadWarning_e.swFileLoadWarning_NeedsRegen) != 0)
                {
                    swDoc.ForceRebuild3(false);
                }

                // Only a null document is fatal. A document that opened with errors or warnings is
                // still returned after the warning above.
                if (swDoc == null)
                {
                    throw new SWAPIException($"Failed to open {path} with configuration {configurationName}!\n Error {swErr.ToString()},\n Warning {swWarn.ToString()}");
                }
                return swDoc;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_OpenSWDoc failed!", ex);
            }
        }

        /// <summary>
        /// Closes the document if it is open; otherwise nothing is done. 
        /// </summary>
        /// <param name="path"></param>
        internal static void SW_CloseDoc(this SolidWorks.Interop.sldworks.SldWorks instance, string path)
        {
            try
            {
                // GetOpenDocument gives null when the path is not open, and then nothing is done,
                // so closing an unopened path is not an error.
                ModelDoc2 doc = (ModelDoc2)instance.GetOpenDocument(path);
                if (doc != null)
                {
                    instance.CloseDoc(path);
                }
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CloseDoc failed!", ex);
            }

        }

        internal static bool SW_CloseAllDocuments(this SolidWorks.Interop.sldworks.SldWorks instance, bool unsavedAlso)
        {
            try
            {
                // unsavedAlso is forwarded, and the bool from CloseAllDocuments is returned
                // unchecked.
                return instance.CloseAllDocuments(unsavedAlso);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CloseDoc failed!", ex);
            }
        }

        internal static void SW_SetUserPreferenceToggle(this SolidWorks.Interop.sldworks.SldWorks instance, swUserPreferenceToggle_e userPreferenceValue, bool onFlag)
        {
            try
            {
                // This sets an application-level toggle, unlike SW_SetUserPreference, which works
                // on one document through its Extension.
                instance.SetUserPreferenceToggle((int)userPreferenceValue, onFlag);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_CloseDoc failed!", ex);
            }
        }

        internal static SolidWorks.Interop.sldworks.MathUtility SW_GetMathUtility(this SolidWorks.Interop.sldworks.SldWorks instance)
        {
            try
            {
                // The as-cast gives null if the result is not a MathUtility; the caller receives
                // that null.
                return instance.GetMathUtility() as SolidWorks.Interop.sldworks.MathUtility;
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SW_GetMathUtility failed!", ex);
            }
        }

        #endregion SldWorks

        #endregion SW_API_Extensions

        #region Framework_Extensions
        /// <summary>
        /// The helpers in this region have no try/catch, so interop or cast failures reach callers
        /// as raw exceptions instead of SWAPIException.
        /// </summary>
        internal static double[] ToDoubleArray(this SolidWorks.Interop.sldworks.SketchPoint skPoint)
        {
            return new double[3] { skPoint.X, skPoint.Y, skPoint.Z };
        }

        internal static Vector3 ToVector3(this SolidWorks.Interop.sldworks.MathPoint mp)
        {
            // ArrayData is read once per coordinate and indices 0 to 2 become X, Y and Z; an array
            // shorter than three throws IndexOutOfRangeException.
            return new Vector3(mp.ArrayData[0], mp.ArrayData[1], mp.ArrayData[2]);
        }

        internal static Vector3 ToVector3(this SolidWorks.Interop.sldworks.MathVector mv)
        {
            // Same layout as the MathPoint overload: the first three ArrayData entries become X, Y
            // and Z.
            return new Vector3(mv.ArrayData[0], mv.ArrayData[1], mv.ArrayData[2]);
        }

        internal static Vector3 ToVector3(this SolidWorks.Interop.sldworks.SketchPoint sp)
        {
            return new Vector3(sp.X, sp.Y, sp.Z);
        }

        internal static SolidWorks.Interop.sldworks.MathTransform ModelToSketchTransformSafe(this SolidWorks.Interop.sldworks.Sketch sketch)
        {
            // A null transform throws SWAPIException here instead of being passed on, so
            // InverseModelToSketchTransformSafe can call Inverse on it without a null check.
            var mt = sketch.ModelToSketchTransform;
            if (mt == null)
            {
                throw new SWAPIException("Sketch math transform is null!");
            }

            return mt;
        }

        internal static SolidWorks.Interop.sldworks.MathTransform InverseModelToSketchTransformSafe(this SolidWorks.Interop.sldworks.Sketch sketch)
        {
            // The inverse maps sketch coordinates back to model coordinates. The as-cast gives
            // null if Inverse returns some other type, and that null is passed on.
            return sketch.ModelToSketchTransformSafe().Inverse() as SolidWorks.Interop.sldworks.MathTransform;
        }

        internal static SolidWorks.Interop.sldworks.Sketch SketchSafe(this SolidWorks.Interop.sldworks.SketchPoint skPoint)
        {
            // GetSketch gives the sketch that owns the point; a null result throws instead of
            // being returned.
            var sketch = skPoint.GetSketch();
            if (sketch == null)
            {
                throw new SWAPIException("SketchPoint sketch is null!");
            }
            return sketch;
        }
        #endregion Framework_Extensions
    }
}
