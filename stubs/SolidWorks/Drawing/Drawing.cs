// Stand-in for SolidWorks (a CAD system that can't run here): drawing sheets and views.
using System.Collections.Generic;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public class TableAnchor
    {
        public double[] Position { get; set; } = { 0, 0 };
    }

    public class Sheet
    {
        string _name;
        internal readonly View SheetView;
        internal List<View> Views = new List<View>();
        internal List<TableAnnotation> Tables = new List<TableAnnotation>();
        internal Dictionary<int, TableAnchor> Anchors = new Dictionary<int, TableAnchor>();
        internal double Scale1 = 1, Scale2 = 1, Width = 0.297, Height = 0.21;
        internal bool FirstAngle;

        internal readonly DrawingDoc Doc;

        internal Sheet(DrawingDoc doc, string name)
        {
            Doc = doc;
            _name = name;
            SheetView = new View(this, null) { Type = (int)swconst.swDrawingViewTypes_e.swDrawingSheet };
        }

        public string GetName() => _name;
        public bool SetName(string name) { _name = name; return true; }

        /// <summary>Paper size, template, scale numerator and denominator, first angle, width, height.</summary>
        public object GetProperties2() => new double[] { 0, 0, Scale1, Scale2, FirstAngle ? 1 : 0, Width, Height };

        /// <summary>
        /// The sameCustomProps argument is ignored in this stub, while SolidWorks uses it for the
        /// sheet's custom properties. Only the two scale numbers and the first-angle flag are kept.
        /// </summary>
        public bool SetScale(double scale1, double scale2, bool firstAngle, bool sameCustomProps)
        {
            if (scale1 <= 0 || scale2 <= 0) return false;
            Scale1 = scale1; Scale2 = scale2; FirstAngle = firstAngle;
            return true;
        }

        /// <summary>
        /// Always returns 0 in this stub, whatever the sheet. SolidWorks returns the sheet's paper
        /// size as a swDwgPaperSizes_e value.
        /// </summary>
        public int GetSize(ref double width, ref double height)
        {
            width = Width; height = Height;
            return 0;
        }

        /// <summary>Anchor point of the tables of a type (swTableAnnotationType_e).</summary>
        public TableAnchor this[int tableType]
        {
            get
            {
                if (!Anchors.TryGetValue(tableType, out var anchor)) Anchors[tableType] = anchor = new TableAnchor();
                return anchor;
            }
        }

        public object GetViews() => Views.Count == 0 ? null : Views.Cast<object>().ToArray();

        internal Sheet Copy(string name)
        {
            var copy = new Sheet(Doc, name) { Scale1 = Scale1, Scale2 = Scale2, Width = Width, Height = Height, FirstAngle = FirstAngle };
            foreach (var a in Anchors) copy.Anchors[a.Key] = new TableAnchor { Position = (double[])a.Value.Position.Clone() };
            return copy;
        }
    }

    public class DrawingComponent
    {
        public Component2 Component { get; internal set; }
    }

    public class BreakLine
    {
        public int Orientation, Style;
        public double Start, End;
    }

    public class View
    {
        internal Sheet Sheet;
        internal List<BreakLine> Breaks = new List<BreakLine>();
        internal List<Annotation> Annotations = new List<Annotation>();
        internal double X, Y, SizeX, SizeY;
        internal bool Broken;
        internal string Orientation = "", Layer = "";

        internal View(Sheet sheet, string name) { Sheet = sheet; Name = name; }

        public string Name
        {
            get => Sheet.SheetView == this ? Sheet.GetName() : _name;
            set { if (Sheet.SheetView == this) Sheet.SetName(value); else _name = value; }
        }
        string _name;

        public string GetName2() => Name;
        public bool SetName2(string name) { Name = name; return true; }

        public int Type { get; set; } = (int)swconst.swDrawingViewTypes_e.swDrawingNamedView;
        internal string ReferencedDocument = "";
        public string GetReferencedModelName() => ReferencedDocument;
        public string ReferencedConfiguration { get; set; } = "";
        internal int DisplayMode;
        internal bool UseParentStyle = true;

        /// <summary>
        /// Only useParent and mode are kept here. The faceted hidden-line flag and the
        /// edges-in-shaded-mode flag, which SolidWorks applies to the view, are ignored.
        /// </summary>
        public bool SetDisplayMode3(bool useParent, int mode, bool facetedHlr, bool edgesInShadedMode)
        {
            UseParentStyle = useParent;
            DisplayMode = mode;
            return true;
        }
        public double Angle { get; set; }
        public bool UseParentScale { get; set; } = true;
        double _scale = 1;
        public double ScaleDecimal
        {
            get => UseParentScale ? Sheet.Scale1 / Sheet.Scale2 : _scale;
            set => _scale = value;
        }

        public DrawingComponent RootDrawingComponent => new DrawingComponent { Component = Sheet.Doc.App.Reference(ReferencedDocument)?.GetActiveConfiguration().GetRootComponent3(true) };

        /// <summary>The next view of the sheet; after the sheet itself comes its first view.</summary>
        public object GetNextView()
        {
            int i = Sheet.SheetView == this ? 0 : Sheet.Views.IndexOf(this) + 1;
            return i < Sheet.Views.Count ? Sheet.Views[i] : null;
        }

        /// <summary>Bounding box on the sheet: xmin, ymin, xmax, ymax (metres).</summary>
        public object GetOutline()
        {
            if (Sheet.SheetView == this) return new[] { 0, 0, Sheet.Width, Sheet.Height };
            double w = SizeX * ScaleDecimal / 2, h = SizeY * ScaleDecimal / 2;
            if (Broken) foreach (var b in Breaks) { if (b.Orientation == 0) w -= System.Math.Abs(b.End - b.Start) * ScaleDecimal / 2; else h -= System.Math.Abs(b.End - b.Start) * ScaleDecimal / 2; }
            return new[] { X - w, Y - h, X + w, Y + h };
        }

        /// <summary>Model to sheet: the orientation of the named view, turned by Angle, scaled and moved to the view's place.</summary>
        public MathTransform ModelToViewTransform
        {
            get
            {
                var r = Orientations.TryGetValue(Orientation, out var o) ? o : Orientations["*Front"];
                double c = System.Math.Cos(Angle), s = System.Math.Sin(Angle);
                var d = new double[13];
                for (int i = 0; i < 3; i++)
                {
                    d[i * 3] = r[i * 3] * c - r[i * 3 + 1] * s;
                    d[i * 3 + 1] = r[i * 3] * s + r[i * 3 + 1] * c;
                    d[i * 3 + 2] = r[i * 3 + 2];
                }
                d[9] = X; d[10] = Y; d[12] = ScaleDecimal;
                return new MathTransform(d);
            }
        }

        /// <summary>Where the model's x, y and z axes go on the sheet (x right, y up, z towards the viewer).</summary>
        static readonly Dictionary<string, double[]> Orientations = new Dictionary<string, double[]>
        {
            ["*Front"] = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 },
            ["*Back"] = new double[] { -1, 0, 0, 0, 1, 0, 0, 0, -1 },
            ["*Top"] = new double[] { 1, 0, 0, 0, 0, -1, 0, 1, 0 },
            ["*Bottom"] = new double[] { 1, 0, 0, 0, 0, 1, 0, -1, 0 },
            ["*Right"] = new double[] { 0, 0, -1, 0, 1, 0, 1, 0, 0 },
            ["*Left"] = new double[] { 0, 0, 1, 0, 1, 0, -1, 0, 0 },
        };

        /// <summary>Sizes the view (at scale 1) to the box of the referenced model's bodies, as seen from its orientation.</summary>
        internal void Fit()
        {
            var model = ReferencedDocument == "" ? null : Sheet.Doc.App.Reference(ReferencedDocument);
            if (model == null) return;
            var boxes = model.LiveBodies().Select(b => b.Box).ToList();
            if (boxes.Count == 0) return;
            var r = Orientations.TryGetValue(Orientation, out var o) ? o : Orientations["*Front"];
            var extent = Enumerable.Range(0, 3).Select(a => boxes.Max(b => b[a + 3]) - boxes.Min(b => b[a])).ToArray();
            SizeX = Enumerable.Range(0, 3).Sum(a => System.Math.Abs(r[a * 3]) * extent[a]);
            SizeY = Enumerable.Range(0, 3).Sum(a => System.Math.Abs(r[a * 3 + 1]) * extent[a]);
        }

        Sketch _sketch;
        /// <summary>The view's own sketch, in sheet space.</summary>
        public object GetSketch() => _sketch ?? (_sketch = new Sketch(Sheet.Doc, Name, null));

        public bool IsBroken() => Broken;

        public object InsertBreak(int orientation, double start, double end, int style)
        {
            if (Sheet.SheetView == this || start == end) return null;
            var line = new BreakLine { Orientation = orientation, Start = start, End = end, Style = style };
            Breaks.Add(line);
            return line;
        }

        internal View Copy(Sheet sheet, string name) => new View(sheet, name)
        {
            Type = Type, ReferencedDocument = ReferencedDocument, ReferencedConfiguration = ReferencedConfiguration, DisplayMode = DisplayMode,
            Angle = Angle, UseParentScale = UseParentScale, _scale = _scale, X = X, Y = Y, SizeX = SizeX, SizeY = SizeY,
            Broken = Broken, Orientation = Orientation, Layer = Layer, Breaks = new List<BreakLine>(Breaks)
        };
    }
}
