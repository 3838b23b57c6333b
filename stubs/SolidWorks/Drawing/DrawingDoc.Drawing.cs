// Stand-in for SolidWorks (a CAD system that can't run here): a drawing's sheets and views.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public partial class DrawingDoc
    {
        List<Sheet> _sheets;
        int _current;
        int _viewCount;
        View _activeView;

        internal List<Sheet> Sheets => _sheets ?? (_sheets = new List<Sheet> { new Sheet(this, "Sheet1") });
        internal Sheet CurrentSheet => Sheets[_current];

        public Sheet this[string name] => Sheets.FirstOrDefault(s => s.GetName() == name);

        public object GetSheetNames() => Sheets.Select(s => s.GetName()).ToArray();
        public Sheet GetCurrentSheet() => CurrentSheet;

        /// <summary>Views of every sheet: per sheet an array of the sheet itself and then its views.</summary>
        public object GetViews() => Sheets.Select(s => (object)new object[] { s.SheetView }.Concat(s.Views).ToArray()).ToArray();

        public View GetFirstView() => CurrentSheet.SheetView;

        public View ActiveDrawingView => _activeView ?? CurrentSheet.SheetView;

        public bool ActivateView(string name)
        {
            var view = AllViews.FirstOrDefault(v => v.Name == name);
            if (view == null) return false;
            _activeView = view;
            _current = Sheets.IndexOf(view.Sheet);
            return true;
        }

        IEnumerable<View> AllViews => Sheets.SelectMany(s => s.Views);

        View AddView(View view)
        {
            view.Fit();
            CurrentSheet.Views.Add(view);
            _activeView = view;
            return view;
        }

        string NextViewName() => "Drawing View" + (++_viewCount);

        /// <summary>A view of a model file seen from a named view ("*Front", ...), placed at x, y on the current sheet.</summary>
        public object CreateDrawViewFromModelView3(string model, string viewName, double x, double y, double z)
        {
            if (!File.Exists(model)) return null;
            return AddView(new View(CurrentSheet, NextViewName()) { ReferencedDocument = model, Orientation = viewName, X = x, Y = y });
        }

        public object CreateViewport3(double x, double y, short sketchSize, double scale)
        {
            return AddView(new View(CurrentSheet, NextViewName()) { X = x, Y = y, SizeX = sketchSize * 0.001, SizeY = sketchSize * 0.001, UseParentScale = false, ScaleDecimal = scale });
        }

        /// <summary>The flat pattern of an open sheet-metal part, as a view.</summary>
        public object CreateFlatPatternViewFromModelView3(string model, string config, double x, double y, double z, bool hideBendLines, bool flip)
        {
            // SolidWorks honours hideBendLines and flip. This stub ignores both and only needs the
            // part to be open in the application, not the file to exist on disk.
            if (App.Find(model) == null) return null;
            return AddView(new View(CurrentSheet, NextViewName()) { ReferencedDocument = model, ReferencedConfiguration = config, Orientation = "FlatPattern", X = x, Y = y });
        }

        public bool InsertModelInPredefinedView(string model)
        {
            if (!File.Exists(model)) return false;
            var views = CurrentSheet.Views.Where(v => v.ReferencedDocument == "").ToList();
            foreach (var v in views) { v.ReferencedDocument = model; v.Fit(); }
            return views.Count > 0;
        }

        IEnumerable<View> SelectedViews => SelectionManager.Selected(-1).OfType<View>();

        public void BreakView() { foreach (var v in SelectedViews.Where(v => v.Breaks.Count > 0)) v.Broken = true; }
        public void UnBreakView() { foreach (var v in SelectedViews) v.Broken = false; }

        public bool DrawingViewRotate(double radians)
        {
            var views = SelectedViews.ToList();
            foreach (var v in views) v.Angle += radians;
            return views.Count > 0;
        }

        public bool ReplaceViewModel(string model, object views, object instances)
        {
            if (!File.Exists(model) || !(views is object[] list) || list.Length == 0) return false;
            foreach (View v in list) { v.ReferencedDocument = model; v.Fit(); }
            return true;
        }

        public bool ChangeComponentLayer(string layer, bool allViews)
        {
            var views = allViews ? AllViews.ToList() : SelectedViews.ToList();
            foreach (var v in views) v.Layer = layer;
            return views.Count > 0;
        }

        /// <summary>Copies the selected sheets (and their views) to the clipboard.</summary>
        internal void CopySelection() => _clipboard = SelectionManager.Selected(-1).OfType<Sheet>().ToList();
        List<Sheet> _clipboard;

        /// <summary>
        /// The insertOption and renameOption arguments are ignored. Each copy goes to the end and
        /// takes the first free name "Sheet" + n, counting up from the sheet count + 1; for
        /// example, with two sheets and Sheet3 already taken, the copy becomes Sheet4. SolidWorks
        /// instead places and names the copy by these options.
        /// </summary>
        public bool PasteSheet(int insertOption, int renameOption)
        {
            if (_clipboard == null || _clipboard.Count == 0) return false;
            foreach (var source in _clipboard)
            {
                int n = Sheets.Count + 1;
                while (this["Sheet" + n] != null) n++;
                var sheet = source.Copy("Sheet" + n);
                foreach (var v in source.Views) sheet.Views.Add(v.Copy(sheet, NextViewName()));
                Sheets.Add(sheet);
                _current = Sheets.Count - 1;
            }
            return true;
        }

        /// <summary>The dimensions of the referenced models, as display dimensions in all (or the selected) views.</summary>
        public object InsertModelAnnotations3(int option, int types, bool allViews, bool duplicateDims, bool hiddenFeatureDims, bool usePlacementInSketch)
        {
            // The option, types and usePlacementInSketch arguments are ignored, so every dimension
            // of the referenced model's features is inserted. SolidWorks inserts only the
            // annotation types asked for.
            var result = new List<object>();
            foreach (var view in allViews ? CurrentSheet.Views : SelectedViews.ToList())
            {
                var model = App.Reference(view.ReferencedDocument);
                if (model == null) continue;
                foreach (var dim in model.AllFeatures().Where(f => hiddenFeatureDims || !f.Hidden).SelectMany(f => f.DisplayDimensions).Cast<DisplayDimension>().Select(d => d.GetDimension2(0)))
                {
                    if (!duplicateDims && AllViews.Any(v => v.Annotations.Any(a => a.Owner is DisplayDimension d && d.GetDimension2(0) == dim))) continue;
                    var annotation = new DisplayDimension(dim).GetAnnotation();
                    view.Annotations.Add(annotation);
                    result.Add(annotation);
                }
            }
            return result.Count == 0 ? null : result.ToArray();
        }
    }
}
