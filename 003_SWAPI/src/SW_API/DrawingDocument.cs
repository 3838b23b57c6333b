/*
 * Wraps SolidWorks drawing objects (annotations, notes, multi-jog leaders and the drawing document
 * itself) so callers work with this library's types and see failures as SWAPIException. The
 * document class adds views, sheets and annotations, finds sheets and views by name, and renames,
 * copies, rotates and re-points views at another model. Views come from one sheets-and-views array
 * that GetViews filters by sheet, and sheets get their Views list filled on demand from it.
 * Several operations first select an item (view or sheet) and then call a command that acts on the
 * current selection, so the select-then-act order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SW_API.DocumentManager;
using SystemEx;

namespace SW_API
{
    public class Annotation : SWObject
    {
        /// <summary>
        /// The raw COM annotation that every member of this wrapper reads from and writes to.
        /// </summary>
        SolidWorks.Interop.sldworks.Annotation _annotation;
        internal Annotation(SolidWorks.Interop.sldworks.Annotation annotation)
        {
            _annotation = annotation;
        }

        public string Name
        {
            get { return _annotation.GetName(); }
            set { _annotation.SetName(value); }
        }

        public override bool Select(bool append, SelectData selectData)
        {
            // A null selectData is passed on as null, so callers can select without selection
            // options.
            return _annotation.Select3(append, selectData != null ? selectData._selectData : null);
        }

        /// <summary>
        /// Read-modify-write: only the arguments a caller supplies change the annotation's first
        /// text format, and every null argument keeps the current value.
        /// </summary>
        public void SetTextFormat(
            bool? BackWards = null,
            bool? Bold = null,
            double? CharHeight = null,
            int? CharHeightInPts = null,
            double? CharSpacingFactor = null,
            double? Escapement = null,
            bool? Italic = null,
            double? LineLength = null,
            double? LineSpacing = null,
            double? ObliqueAngle = null,
            bool? Strikeout = null,
            string TypeFaceName = "",
            bool? Underline = null,
            bool? UpsideDown = null,
            bool? Vertical = null,
            double? WidthFactor = null
            )
        {
            try
            {
                // Format index 0 is both read here and written back below, so edits apply to that
                // same format slot.
                var textFormat = _annotation.GetTextFormat(0) as TextFormat;
                textFormat.BackWards = BackWards ?? textFormat.BackWards;
                textFormat.Bold = Bold ?? textFormat.Bold;
                textFormat.CharHeight = CharHeight ?? textFormat.CharHeight;
                textFormat.CharHeightInPts = CharHeightInPts ?? textFormat.CharHeightInPts;
                textFormat.CharSpacingFactor = CharSpacingFactor ?? textFormat.CharSpacingFactor;
                textFormat.Escapement = Escapement ?? textFormat.Escapement;
                textFormat.Italic = Italic ?? textFormat.Italic;
                textFormat.LineLength = LineLength ?? textFormat.LineLength;
                textFormat.LineSpacing = LineSpacing ?? textFormat.LineSpacing;
                textFormat.ObliqueAngle = ObliqueAngle ?? textFormat.ObliqueAngle;
                textFormat.Strikeout = Strikeout ?? textFormat.Strikeout;
                // TypeFaceName uses an empty-string default instead of null, so both empty and
                // null keep the current typeface.
                textFormat.TypeFaceName = !string.IsNullOrEmpty(TypeFaceName) ? TypeFaceName : textFormat.TypeFaceName;
                textFormat.Underline = Underline ?? textFormat.Underline;
                textFormat.UpsideDown = UpsideDown ?? textFormat.UpsideDown;
                textFormat.Vertical = Vertical ?? textFormat.Vertical;
                textFormat.WidthFactor = WidthFactor ?? textFormat.WidthFactor;
                _annotation.SetTextFormat(0, false, textFormat);
            }
            catch (Exception e)
            {
                // Any failure while reading, changing or writing the format surfaces as one
                // SWAPIException with the original as inner exception.
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public void SetPosition(double x, double y, double z)
        {
            try
            {
                _annotation.SetPosition2(x, y, z);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public double[] GetPosition()
        {
            try
            {
                return _annotation.GetPosition() as double[];
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }
    }

    public class Note : SWObject
    {
        SolidWorks.Interop.sldworks.Note _note;
        internal Note(SolidWorks.Interop.sldworks.Note note)
        {
            _note = note;
        }

        /// <summary>
        /// Each property below reads from or writes to the live note on every access; nothing is
        /// cached.
        /// </summary>
        public int LineCount { get { return _note.GetLineCount(); } }

        public double TextHeight
        {
            get
            {
                return _note.GetHeight();
            }
            set
            {
                _note.SetHeight(value);
            }
        }

        public double[] Extent { get { return _note.GetExtent(); } }
        /// <summary>
        /// Treats the extent as a minimum corner in slots 0–2 and a maximum corner in slots 3–5.
        /// For example, extent [1, 2, 0, 21, 12, 0] gives Width 20 and Height 10. Each call to
        /// Width or Height fetches the extent again.
        /// </summary>
        public double Width { get { var extent = Extent; return extent[3] - extent[0]; } }
        public double Height { get { var extent = Extent; return extent[4] - extent[1]; } }

        public double Angle
        {
            get
            {
                return _note.Angle;
            }
            set
            {
                _note.Angle = value;
            }
        }

        /// <summary>
        /// Builds a new wrapper on each access, so consecutive uses of NoteAnnotation each query
        /// the note again.
        /// </summary>
        public Annotation NoteAnnotation { get { return new Annotation(_note.GetAnnotation()); } }


        public void SetTextFormat(
        bool? BackWards = null,
            bool? Bold = null,
            double? CharHeight = null,
            int? CharHeightInPts = null,
            double? CharSpacingFactor = null,
            double? Escapement = null,
            bool? Italic = null,
            double? LineLength = null,
            double? LineSpacing = null,
            double? ObliqueAngle = null,
            bool? Strikeout = null,
            string TypeFaceName = "",
            bool? Underline = null,
            bool? UpsideDown = null,
            bool? Vertical = null,
            double? WidthFactor = null)
        {
            // The arguments are passed by position (each is an assignment expression that yields
            // its own value), so their order must stay identical to Annotation.SetTextFormat's
            // parameter list.
            NoteAnnotation.SetTextFormat(
                BackWards = BackWards,
                Bold = Bold,
                CharHeight = CharHeight,
                CharHeightInPts = CharHeightInPts,
                CharSpacingFactor = CharSpacingFactor,
                Escapement = Escapement,
                Italic = Italic,
                LineLength = LineLength,
                LineSpacing = LineSpacing,
                ObliqueAngle = ObliqueAngle,
                Strikeout = Strikeout,
                TypeFaceName = TypeFaceName,
                Underline = Underline,
                UpsideDown = UpsideDown,
                Vertical = Vertical,
                WidthFactor = WidthFactor
                );
        }

        public void SetPosition(double x, double y, double z)
        {
            try
            {
                // Exceptions from Annotation.SetPosition are already SWAPIException; this wraps
                // them once more.
                NoteAnnotation.SetPosition(x, y, z);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Moves the note's annotation by the offset that the chosen origin implies and returns
        /// that offset, so a caller can later undo or compensate for it. For example, with Width 20
        /// and Height 10, CENTER_CENTER shifts by (-10, 5) and CENTER_LEFT by (0, 5). Any other
        /// origin leaves the note unmoved and returns zero.
        /// </summary>
        public Vector2 SimulateSetNoteOrigin(NoteOriginPositino orgPosition)
        {
            var annotation = _note.GetAnnotation() as SolidWorks.Interop.sldworks.Annotation;
            var annoPosition = annotation.GetPosition() as double[];
            double deltaX = 0, deltaY = 0;
            switch (orgPosition)
            {
                case NoteOriginPositino.BOTTOM_LEFT:
                    deltaY = Height;
                    break;
                case NoteOriginPositino.CENTER_LEFT:
                    deltaY = Height / 2;
                    break;
                case NoteOriginPositino.CENTER_CENTER:
                    deltaX = -Width / 2;
                    deltaY = Height / 2;
                    break;
                default:
                    return Vector2.Zero;
            }
            // Z is kept unchanged; only X and Y receive the offset.
            var success = annotation.SetPosition2(annoPosition[0] + deltaX, annoPosition[1] + deltaY, annoPosition[2]);
            return new Vector2(deltaX, deltaY);
        }
        /// <summary>
        /// Sets the note angle, then shifts the note so that it turns about the point given by t1
        /// rather than about its own position. t1 is expected to be the offset returned by
        /// SimulateSetNoteOrigin.
        /// </summary>
        public void RotateAroundCenter(double degreesAngle, Vector2 t1)
        {
            var angleRadians = degreesAngle * Math.PI / 180;
            // Angle takes radians and replaces the current angle rather than adding to it, while
            // the vector rotation below is passed the original degree value.
            Angle = angleRadians;
            var currentPosition = NoteAnnotation.GetPosition();
            // The move is the difference between -t1 and -t1 rotated. With degreesAngle 0, the
            // rotated vector equals basicVector and finalVecctor is zero, so the note does not
            // move.
            var basicVector = Vector2.Zero - t1;
            var rotateVector = basicVector.Rotate(degreesAngle);
            var finalVecctor = (Vector2.Zero - rotateVector) + basicVector;
            // Position is read before the move and Z is preserved.
            NoteAnnotation.SetPosition(currentPosition[0] + finalVecctor.X, currentPosition[1] + finalVecctor.Y, currentPosition[2]);
        }
    }

    public class JogLeader : SWObject
    {
        MultiJogLeader _jogLeader;
        internal JogLeader(MultiJogLeader jogLeader)
        {
            _jogLeader = jogLeader;
        }

        public int LineCount { get { return _jogLeader.GetLineCount(); } }
    }

    public partial class DrawingDocument : ModelDocument
    {
        /// <summary>
        /// The same COM object as the base class's model document, held with its drawing interface
        /// for drawing-only calls.
        /// </summary>
        internal DrawingDoc _drawingDoc;

        /// <summary>
        /// The base class receives the drawing cast to ModelDoc2, so shared document operations and
        /// the drawing-specific calls here act on one document.
        /// </summary>
        internal DrawingDocument(DrawingDoc drawingDoc, SldWorks instance) : base(drawingDoc as ModelDoc2, instance)
        {
            _drawingDoc = drawingDoc;
        }

        /// <summary>
        /// Returns null when the drawing has no feature of that name; a found feature is converted
        /// to the public Feature type.
        /// </summary>
        public override Feature FeatureByName(string featureName)
        {
            try
            {
                SolidWorks.Interop.sldworks.Feature feature = _drawingDoc.FeatureByName(featureName);
                if (feature == null)
                {
                    return null;
                }

                return feature.ToPublic(SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public void HideDanglingDimensions(bool hide)
        {
            // A document user-preference toggle; true hides dimensions whose references are gone.
            this.SW_SetUserPreference(swUserPreferenceToggle_e.swAnnotationDisplayHideDanglingDim, hide);
        }
        /// <summary>
        /// swDrawingNorthwestIsometricView, swDrawingWestIsometricView, swDrawingWestIsometricView, swDrawingSouthwestIsometricView, swDrawingSouthIsometricView, swDrawingSoutheastIsometricView, swDrawingEastIsometricView, swDrawingNortheastIsometricView
        /// </summary>
        public DrawingView InsertView(string model, string viewName, string standardView, double xPos, double yPos, ViewDisplayMode displayMode, string configuration = "Default")
        {
            // Each check below throws its own SWAPIException, which the outer catch wraps again,
            // so callers find the specific message as the inner exception.
            try
            {
                if (!File.Exists(model))
                {
                    throw new SWAPIException(string.Format("Model {0} does not exist!", model));
                }

                //opens doc - without it view config does not create properly
                var document = new Document(model, true);
                // The model is opened through the document manager, so the configuration check
                // runs before any view is created in the drawing.
                if (!document.ContainsConfiguration(configuration))
                {
                    throw new SWAPIException(string.Format("Model {0} does not contain configuration: {1}", model, configuration));
                }
                // standardView is a SolidWorks standard view name like those listed in the
                // summary, and the position is on the sheet.
                var view = this.SW_CreateDrawingView(model, standardView, xPos, yPos);
                if (view == null)
                {
                    throw new SWAPIException(string.Format("Creating drawing view {0} failed!", standardView));
                }

                if (!string.IsNullOrEmpty(viewName))
                {
                    view.Name = viewName;
                }

                // "Default" is treated as already in effect, so only other configurations are
                // assigned, followed by a rebuild of the drawing to apply the change.
                if (configuration != "Default")
                {
                    view.ReferencedConfiguration = configuration;
                    _modelDoc.EditRebuild3();
                }

                // ViewDisplayMode.DEFAULT leaves the display mode the view was created with.
                if (displayMode != ViewDisplayMode.DEFAULT)
                {
                    if (!view.SetDisplayMode(displayMode))
                    {
                        throw new SWAPIException(string.Format("SetDisplayMode({0}) for drawing view failed!", displayMode.ToString()));
                    }
                }

                return view;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public void createEmptyView(string name, double xPos, double yPos, short sketchSize, double scale)
        {
            try
            {
                // The viewport is created at scale 1; the parent-scale flag and the requested
                // scale are then set in that order before naming.
                var drawingView = _drawingDoc.CreateViewport3(xPos, yPos, sketchSize, 1) as View;
                if (drawingView == null)
                {
                    throw new SWAPIException("Failed to create empty drawing view!");
                }
                drawingView.UseParentScale = true;
                drawingView.ScaleDecimal = scale;
                drawingView.SetName2(name);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public DrawingView CreateFlatPatternViewFromModelView(
            string ModelName,
            string ConfigName,
            double LocX,
            double LocY,
            double LocZ,
            bool HideBendLines,
            bool FlipView)
            {
            try
            {
                // The part is open in the given configuration only inside this block, so the
                // flat-pattern view is created while the model is loaded, and the open document is
                // disposed when the block exits, on success or failure.
                using (SWInstance.OpenDoc(ModelName, ConfigName, (int)swDocumentTypes_e.swDocPART))
                {
                    var view = _drawingDoc.CreateFlatPatternViewFromModelView3(ModelName, ConfigName, LocX, LocY, LocZ, HideBendLines, FlipView) as View;
                    if (view == null)
                    {
                        throw new SWAPIException("Failed to create flat pattern view from model. Check if model is opened.");
                    }
                    return new DrawingView(view, this);
                }
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Inserts dimensions marked for drawing, taken from the assembly only, into all views,
        /// allowing duplicates and skipping hidden-feature dimensions and sketch placement.
        /// </summary>
        public IEnumerable<Annotation> InsertAnnotationAssemblyOnlyToAllViews()
        {
            return InsertModelAnnotations(
                Options.swImportModelItemsFromAssemblyOnly,
                Types.swInsertDimensionsMarkedForDrawing,
                true,
                true,
                false,
                false
            );
        }

        public IEnumerable<Annotation> InsertModelAnnotations(
            Options option,
            Types type,
            bool allViews,
            bool duplicataDims,
            bool hiddenFeatureDims,
            bool usePlacemantInSketch
            )
        {
            // Returns null when SolidWorks returns no annotations. The returned sequence is lazy,
            // so Annotation wrappers are created only as it is enumerated.
            var annotations = _drawingDoc.SW_InsertModalAnnotation(option, type, allViews, duplicataDims, hiddenFeatureDims, usePlacemantInSketch);
            if (annotations == null)
            {
                return null;
            }
            return annotations.Select(a => new Annotation(a));
        }
        /// <summary>
        /// SolidWorks uses auto compute sizes and they need to be changed on each drawing
        /// </summary>
        public bool SetDimensionArrowSize(double width, double height, double length)
        {
            // && stops at the first failing preference, so later sizes are not applied and the
            // method returns false.
            return this.SW_SetUserPreferenceDouble(swUserPreferenceDoubleValue_e.swDetailingArrowWidth, width) &&
                this.SW_SetUserPreferenceDouble(swUserPreferenceDoubleValue_e.swDetailingArrowHeight, height) &&
                this.SW_SetUserPreferenceDouble(swUserPreferenceDoubleValue_e.swDetailingArrowLength, length);
        }

        public DrawingView ActiveDrawingView
        {
            get
            {
                // The active view is wrapped as returned, with no null check here.
                var activeView = _drawingDoc.ActiveDrawingView as View;
                return new DrawingView(activeView, this);
            }
        }

        /// <summary>
        /// Walks the drawing's views one by one from the first and returns the first one whose name
        /// matches exactly (case-sensitive), or null if none matches.
        /// </summary>
        public DrawingView GetViewByName(string viewName)
        {
            try
            {
                var view = this.SW_GetFirstView();
                while (view != null)
                {
                    if (view.Name == viewName)
                    {
                        return view;
                    }
                    view = view.GetNext();
                }
                return null;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Returns null for an unknown sheet name. With getViews, the sheet's view list is filled
        /// from GetViews for that sheet.
        /// </summary>
        public DrawingSheet GetSheetByName(string sheetName, bool getViews = false)
        {
            try
            {
                var sheetNames = this.SW_GetSheetNames();
                if (!sheetNames.Contains(sheetName))
                {
                    return null;
                }
                var sheet = new DrawingSheet(_drawingDoc[sheetName], this);
                if (getViews)
                {
                    sheet.Views = GetViews(sheetName);
                }
                return sheet;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Both SelectView overloads select by name with entity type "DRAWINGVIEW". append false
        /// replaces the current selection, and mark tags the selected item for commands that read
        /// marks.
        /// </summary>
        public bool SelectView(
            DrawingView view,
            bool append = false,
            int mark = 0
            )
        {
            try
            {
                return _modelDoc.SW_SelectByID(view.Name, "DRAWINGVIEW", append, mark);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public bool SelectView(
            string viewName,
            bool append = false,
            int mark = 0
            )
        {
            try
            {
                return _modelDoc.SW_SelectByID(viewName, "DRAWINGVIEW", append, mark);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public bool SelectSheet(
            DrawingSheet sheet,
            bool append = false,
            int mark = 0)
        {
            try
            {
                // Selects by sheet name with entity type "SHEET", which CopySheet relies on before
                // copying.
                return _modelDoc.SW_SelectByID(sheet.Name, "SHEET", append, mark);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public bool ActivateView(string viewName)
        {
            try
            {
                return _drawingDoc.SW_ActivateView(viewName);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// BreakView and UnBreakView have no exception wrapping here, so failures from the helpers
        /// reach the caller as they are.
        /// </summary>
        public void BreakView()
        {
            _drawingDoc.SW_BreakView();
        }

        public void UnBreakView()
        {
            _drawingDoc.SW_UnBreakView();
        }

        /// <summary>
        /// Points every view that references another model at newModelPath, except projected views.
        /// Returns false when there are no views or nothing needs replacing; any view with an empty
        /// referenced document aborts the whole operation with an exception.
        /// </summary>
        public bool ReplaceModelInAllViews(string newModelPath)
        {
            try
            {
                // No sheet name is given, so views from every sheet are considered.
                var allViews = GetViews();
                if (!allViews.Any())
                {
                    return false;
                }
                // These two lists run in parallel: entry i of the root components belongs to entry
                // i of the views, and that pairing is how they are handed to the replace call.
                List<SolidWorks.Interop.sldworks.View> viewsToReplace = new List<SolidWorks.Interop.sldworks.View>();
                List<Component2> viewRootComponentsToReplace = new List<Component2>();
                foreach (var view in allViews)
                {
                    if (string.IsNullOrEmpty(view.ReferencedDocument))
                    {
                        throw new SWAPIException(string.Format("Broken model reference for view {0} in drawing {1}! Check references in SW library!", view.Name, FileName));
                    }
                    var type = view.Type;
                    // Views already on the new model are skipped, as are projected views.
                    if (view.ReferencedDocument != newModelPath && type != swDrawingViewTypes_e.swDrawingProjectedView)
                    {
                        SelectView(view);
                        viewsToReplace.Add(view._view);
                        viewRootComponentsToReplace.Add(view._view.RootDrawingComponent.Component);
                    }
                }

                if (!viewsToReplace.Any())
                {
                    return false;
                }

                return _drawingDoc.SW_ReplaceViewModel(newModelPath, viewsToReplace.ToArray(), viewRootComponentsToReplace.ToArray());
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Matches the sheet name exactly against the names the drawing reports.
        /// </summary>
        public bool SheetExists(string sheetName)
        {
            var sheetNames = this.SW_GetSheetNames();
            return sheetNames.Contains(sheetName);
        }

        /// <summary>
        /// Copies a sheet through select, copy and paste, so the sheet must be selected before
        /// EditCopy. Returns null if the source sheet does not exist or the paste yields nothing.
        /// </summary>
        public DrawingSheet CopySheet(DrawingSheet sourceSheet, string newSheetName)
        {
            if (!SheetExists(sourceSheet.Name))
            {
                return null;
            }

            SelectSheet(sourceSheet);
            _modelDoc.EditCopy();
            var newSheet = this.SW_PasteSheet();
            if (newSheet == null)
            {
                return null;
            }
            if (newSheetName != null)
            {
                // A null name keeps whatever name the pasted sheet received. Views are loaded
                // after any rename, so they are looked up under the final name.
                newSheet.Name = newSheetName;
            }
            newSheet.Views = GetViews(newSheet.Name);
            return newSheet;
        }

        /// <summary>
        /// Gives views a suffix made of the delimiter and the target sheet name. With a source
        /// sheet, views are paired by list position, and each target view takes the part of the
        /// source view's name before the first delimiter. For example, source "Drawing
        /// View1-Sheet1" on target "Sheet2" becomes "Drawing View1-Sheet2".
        /// </summary>
        public void RenameViews(DrawingSheet targetSheet, DrawingSheet sourceSheet = null, string delimiter = "-")
        {
            var targetSheetViews = targetSheet.Views;
            if (targetSheetViews == null)
            {
                targetSheetViews = GetViews(targetSheet.Name);
            }

            if (sourceSheet != null)
            {
                var sourceSheetViews = sourceSheet.Views;
                if (sourceSheetViews == null)
                {
                    sourceSheetViews = GetViews(sourceSheet.Name);
                }

                // Pairing is by position, so both sheets must list the same number of views in
                // matching order.
                if (sourceSheetViews.Count != targetSheetViews.Count)
                {
                    throw new SWAPIException(string.Format("Source sheet: {0} and target sheet: {1} do not have same view count!", sourceSheet.Name, targetSheet.Name));
                }

                var sourceViewNames = sourceSheetViews.Select(v => v.Name.Split(new[] { delimiter }, StringSplitOptions.None)[0]);
                for (int i = 0; i < targetSheetViews.Count; i++)
                {
                    targetSheetViews[i].Name = sourceViewNames.ElementAt(i) + delimiter + targetSheet.Name;
                }
            }
            else
            {
                // Without a source sheet the suffix is always appended, so renaming twice gives
                // "Drawing View1-Sheet2-Sheet2".
                foreach (var view in targetSheetViews)
                {
                    view.Name = view.Name + delimiter + targetSheet.Name;
                }
            }
        }

        /// <summary>
        /// Builds one DrawingSheet per sheet name, in the order the drawing reports them. Views are
        /// loaded only when getViews is true and the sheet has none yet.
        /// </summary>
        public List<DrawingSheet> GetSheets(bool getViews = false)
        {
            try
            {
                var sheetNames = this.SW_GetSheetNames();
                var sheets = new List<DrawingSheet>();
                foreach (var sheetName in sheetNames)
                {
                    DrawingSheet newSheet = new DrawingSheet(_drawingDoc[sheetName], this);
                    if (getViews)
                    {
                        if (newSheet.Views == null)
                        {
                            newSheet.Views = GetViews(sheetName);
                        }
                    }
                    sheets.Add(newSheet);
                }
                return sheets;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Each inner array holds one sheet: element 0 is the sheet itself, whose name is the sheet
        /// name, and the rest are its views. An empty sheetName collects views from all sheets; a
        /// name that matches no sheet gives an empty list.
        /// </summary>
        public List<DrawingView> GetViews(string sheetName = "")
        {
            Array sheetAndViews = this.SW_GetAllSheetsAndViews();
            List<DrawingView> sheetViews = new List<DrawingView>();
            foreach (Array views in sheetAndViews)
            {
                var sheetViewsArray = views.Cast<View>().ToArray();

                string viewSheet = sheetViewsArray[0].Name;
                if (!string.IsNullOrEmpty(sheetName) && viewSheet != sheetName)
                {
                    continue;
                }
                // Skip(1) drops the sheet entry so only real views are returned, in the drawing's
                // order.
                sheetViews.AddRange(sheetViewsArray.Skip(1).Select(v => new DrawingView(v, this)));
            }
            return sheetViews;
        }

        public DrawingSheet GetActiveSheet()
        {
            // Fills the active sheet's views only if they are not loaded yet, so an already-loaded
            // list is returned as it is.
            var sheet = this.SW_GetActiveSheet();
            if (sheet.Views == null)
            {
                sheet.Views = GetViews(sheet.Name);
            }
            return sheet;
        }

        /// <summary>
        /// Rotation acts on the current selection, so the view is activated and then selected as
        /// the only selected item before rotating by radians. A failure to activate or select
        /// throws with the view name and document title.
        /// </summary>
        public bool RotateView(DrawingView view, double radians)
        {
            if (!ActivateView(view.Name))
            {
                throw new SWAPIException(string.Format("Failed to activate view {0} in {1}", view.Name, this.Title));
            }

            //there is no alternative for this call for swView
            if (!view.Select(false))
            {
                throw new SWAPIException(string.Format("Failed to select view {0} in {1}", view.Name, this.Title));
            }
            return _drawingDoc.DrawingViewRotate(radians);
        }

        public bool InsertModelInPredefinedView(string modelName)
        {
            try
            {
                return _drawingDoc.InsertModelInPredefinedView(modelName);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public void ChangeComponentLayer(string name)
        {
            // Always passes true as the second argument to the layer change.
            _drawingDoc.ChangeComponentLayer(name, true);
        }

        /// <summary>
        /// A drawing reports no render materials or decals here: each call returns a new empty set,
        /// and the lighting-dialog handler methods below do nothing.
        /// </summary>
        public override HashSet<RenderMaterial> GetActiveRenderMaterials(bool needsUpToDateMaterials = false)
        {
            return new HashSet<RenderMaterial>();
        }

        public override HashSet<RenderMaterial> GetActiveDecals()
        {
            return new HashSet<RenderMaterial>();
        }

        public override void registerLightingDialogCreateNotifyEventHandler(Func<object, int> handler)
        {
            return;
        }

        public override void unregisterLightingDialogCreateNotifyEventHandler(Func<object, int> handler)
        {
            return;
        }
    }
}
