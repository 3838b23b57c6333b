// Stand-in for SolidWorks (a CAD system that can't run here): notes, annotations, tables, dimensions and layers.
using System.Collections.Generic;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public class TextFormat
    {
        public bool BackWards { get; set; }
        public bool Bold { get; set; }
        public double CharHeight { get; set; } = 0.0035;
        public int CharHeightInPts { get; set; } = 10;
        public double CharSpacingFactor { get; set; } = 1;
        public double Escapement { get; set; }
        public bool Italic { get; set; }
        public double LineLength { get; set; }
        public double LineSpacing { get; set; }
        public double ObliqueAngle { get; set; }
        public bool Strikeout { get; set; }
        public string TypeFaceName { get; set; } = "Century Gothic";
        public bool Underline { get; set; }
        public bool UpsideDown { get; set; }
        public bool Vertical { get; set; }
        public double WidthFactor { get; set; } = 1;

        internal TextFormat Copy() => (TextFormat)MemberwiseClone();
    }

    /// <summary>Placement, leader and text format of a note, dimension or table.</summary>
    public class Annotation
    {
        string _name;
        double[] _position = { 0, 0, 0 };
        TextFormat _format = new TextFormat();
        internal readonly ModelDoc2 Doc;
        internal readonly object Owner;
        internal int LeaderStyle, LeaderSide;
        internal bool SmartArrow, Perpendicular, AllAround, Dashed;

        internal Annotation(ModelDoc2 doc, object owner, string name) { Doc = doc; Owner = owner; _name = name; }

        public string GetName() => _name;
        public bool SetName(string name) { _name = name; return true; }
        /// <summary>
        /// The index is ignored and the annotation's single format is returned, where SolidWorks
        /// keeps a format per text part.
        /// </summary>
        public object GetTextFormat(int index) => _format.Copy();
        /// <summary>
        /// useDoc is ignored and the given format is always copied in, unlike SolidWorks, where
        /// true makes the annotation use the document's default format.
        /// </summary>
        public bool SetTextFormat(int index, bool useDoc, TextFormat format) { _format = format.Copy(); return true; }
        internal TextFormat Format => _format;
        public object GetPosition() => (double[])_position.Clone();
        public bool SetPosition2(double x, double y, double z) { _position = new[] { x, y, z }; return true; }

        public bool SetLeader3(int style, int side, bool smartArrow, bool perpendicular, bool allAround, bool dashed)
        {
            LeaderStyle = style; LeaderSide = side; SmartArrow = smartArrow; Perpendicular = perpendicular; AllAround = allAround; Dashed = dashed;
            return true;
        }

        public bool Select3(bool append, SelectData data) => Doc.SelectionManager.Select(this, append, data);
    }

    public class Note
    {
        readonly Annotation _annotation;
        internal string Text;

        internal Note(ModelDoc2 doc, string text, string name) { Text = text; _annotation = new Annotation(doc, this, name); }

        public Annotation GetAnnotation() => _annotation;
        public int GetLineCount() => Text.Split('\n').Length;
        public double GetHeight() => _annotation.Format.CharHeight;
        public bool SetHeight(double height) { _annotation.Format.CharHeight = height; return true; }
        public double Angle { get; set; }

        /// <summary>Box of the text: lower left and upper right corner, from its position and character height.</summary>
        public double[] GetExtent()
        {
            var p = (double[])_annotation.GetPosition();
            var f = _annotation.Format;
            double width = 0;
            foreach (var line in Text.Split('\n'))
                width = System.Math.Max(width, line.Length * f.CharHeight * f.WidthFactor * f.CharSpacingFactor);
            double height = GetLineCount() * f.CharHeight;
            return new[] { p[0], p[1] - height, p[2], p[0] + width, p[1], p[2] };
        }
    }

    public class MultiJogLeader
    {
        internal List<double[]> Lines = new List<double[]>();
        public int GetLineCount() => Lines.Count;
    }

    public interface ITableAnnotation
    {
        string this[int row, int column] { set; }
    }

    public class TableAnnotation : ITableAnnotation
    {
        readonly List<List<string>> _cells = new List<List<string>>();
        readonly List<double> _widths = new List<double>();
        readonly Annotation _annotation;
        TextFormat _format = new TextFormat();
        internal int Type;

        internal TableAnnotation(ModelDoc2 doc, int type, int rows, int columns, string name)
        {
            Type = type;
            _annotation = new Annotation(doc, this, name);
            for (int c = 0; c < columns; c++) _widths.Add(0.025);
            for (int r = 0; r < rows; r++) _cells.Add(Enumerable.Repeat("", columns).ToList());
        }

        public string this[int row, int column]
        {
            get => _cells[row][column];
            set => _cells[row][column] = value;
        }

        internal int RowCount => _cells.Count;
        internal int ColumnCount => _widths.Count;
        public int AnchorType { get; set; }
        public bool Anchored { get; set; }
        public int BorderLineWeight { get; set; }
        internal int HeaderPosition, HeaderCount;

        public Annotation GetAnnotation() => _annotation;
        public TextFormat GetTextFormat() => _format.Copy();
        /// <summary>
        /// As with Annotation.SetTextFormat, useDoc is ignored here.
        /// </summary>
        public bool SetTextFormat(bool useDoc, TextFormat format) { _format = format.Copy(); return true; }

        public bool SetHeader(int position, int count)
        {
            if (count > RowCount) return false;
            HeaderPosition = position; HeaderCount = count;
            return true;
        }

        /// <summary>Where a row or column goes (swTableItemInsertPosition_e: first, before or after index, last) among count.</summary>
        static int At(int where, int index, int count) =>
            where == (int)swconst.swTableItemInsertPosition_e.swTableItemInsertPosition_First ? 0 :
            where == (int)swconst.swTableItemInsertPosition_e.swTableItemInsertPosition_Before ? index :
            where == (int)swconst.swTableItemInsertPosition_e.swTableItemInsertPosition_After ? index + 1 : count;

        public bool InsertRow(int where, int index)
        {
            int at = At(where, index, RowCount);
            if (at < 0 || at > RowCount) return false;
            var row = new List<string>();
            for (int c = 0; c < ColumnCount; c++) row.Add("");
            _cells.Insert(at, row);
            return true;
        }

        /// <summary>
        /// widthStyle is ignored. Every new column is 0.025 wide, whatever width style SolidWorks
        /// would apply.
        /// </summary>
        public bool InsertColumn2(int where, int index, string title, int widthStyle)
        {
            int at = At(where, index, ColumnCount);
            if (at < 0 || at > ColumnCount) return false;
            _widths.Insert(at, 0.025);
            for (int r = 0; r < RowCount; r++) _cells[r].Insert(at, r == 0 ? title : "");
            return true;
        }

        public double SetColumnWidth(int index, double width, int options)
        {
            double old = _widths[index];
            _widths[index] = width;
            return old;
        }
    }

    /// <summary>A dimension named like "D1@Sketch1": a value in system units (metres, radians), which configurations may override.</summary>
    public class Dimension
    {
        internal readonly Dictionary<string, double> Values = new Dictionary<string, double>();
        internal readonly ModelDoc2 Doc;
        internal double Value;

        internal Dimension(ModelDoc2 doc, string name, string ownerName, double systemValue, bool isAngle)
        {
            Doc = doc; Name = name; OwnerName = ownerName; Value = systemValue; IsAngle = isAngle;
        }

        public string Name { get; set; }
        internal string OwnerName;
        public string FullName => Name + "@" + OwnerName;
        internal readonly bool IsAngle;

        /// <summary>System units per user unit: the document's length unit, or 1 for angles.</summary>
        double Factor => IsAngle ? 1 : Doc.LengthUnitFactor();

        internal double GetSystemValue(string configuration) => Values.TryGetValue(configuration, out var v) ? v : Value;

        /// <summary>The value in this, all or the named configurations.</summary>
        double[] SystemValues(int option, object configNames) =>
            option == (int)swconst.swInConfigurationOpts_e.swSpecifyConfiguration ? ((string[])configNames).Select(GetSystemValue).ToArray()
            : option == (int)swconst.swInConfigurationOpts_e.swAllConfiguration ? Doc.GetConfigurationNames().Select(GetSystemValue).ToArray()
            : new[] { GetSystemValue(Doc.Active.Name) };

        public object GetSystemValue3(int option, object configNames) => SystemValues(option, configNames);
        public object GetValue3(int option, object configNames) => SystemValues(option, configNames).Select(v => v / Factor).ToArray();

        /// <summary>Sets the value (in the document's user units) in this, all or the named configurations; 0 = success.</summary>
        public int SetValue3(double value, int option, object configNames)
        {
            double system = value * Factor;
            if (option == (int)swconst.swSetValueInConfiguration_e.swSetValue_InAllConfigurations) { Values.Clear(); Value = system; }
            else if (option == (int)swconst.swSetValueInConfiguration_e.swSetValue_InSpecificConfigurations) foreach (var n in (string[])configNames) Values[n] = system;
            else Values[Doc.Active.Name] = system;
            Doc.Changed();
            Doc.NeedsRebuild = true;
            // This always reports success. SolidWorks may return a failure status code, which this
            // stub never does.
            return 0;
        }
    }

    public class DisplayDimension
    {
        readonly Dimension _dimension;
        readonly Annotation _annotation;
        string _text;

        internal DisplayDimension(Dimension dimension)
        {
            _dimension = dimension;
            _annotation = new Annotation(dimension.Doc, this, dimension.Name);
        }

        public bool ShowDimensionValue { get; set; } = true;
        public Dimension GetDimension2(int index) => _dimension;
        public Annotation GetAnnotation() => _annotation;
        public string GetNameForSelection() => _dimension.FullName;
        /// <summary>
        /// The part argument is ignored and only the last text is kept, whereas SolidWorks sets the
        /// prefix, suffix or other part the argument selects.
        /// </summary>
        public bool SetText(int part, string text) { _text = text; return true; }
    }

    public class Layer
    {
        internal string Name, Description;
        internal int Color, Style, Width;
    }

    public class LayerMgr
    {
        internal List<Layer> Layers = new List<Layer>();
        internal string CurrentLayer = "";

        /// <summary>Adds a layer (and makes it current, as SolidWorks does); 0 = done, 1 = the name exists.</summary>
        public int AddLayer(string name, string description, int color, int style, int width)
        {
            if (Layers.Exists(l => l.Name == name)) return 1;
            Layers.Add(new Layer { Name = name, Description = description, Color = color, Style = style, Width = width });
            CurrentLayer = name;
            return 0;
        }

    }
}
