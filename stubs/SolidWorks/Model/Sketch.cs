// Stand-in for SolidWorks (a CAD system that can't run here): 2D sketches (on a plane) and 3D sketches, their points,
// lines and arcs (lengths computed from the end points) and contours, and the sketch manager that edits them.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public class Sketch : Feature
    {
        internal readonly RefPlane Plane;
        internal readonly List<SketchPoint> Points = new List<SketchPoint>();
        internal readonly List<SketchSegment> Segments = new List<SketchSegment>();
        internal int LastEntityId;

        internal Sketch(ModelDoc2 doc, string name, RefPlane plane) : base(doc, name, plane == null ? "3DProfileFeature" : "ProfileFeature") { Plane = plane; }

        internal override object Specific => this;
        public bool Is3D() => Plane == null;
        /// <summary>Model space to sketch space (identity for a 3D sketch).</summary>
        public MathTransform ModelToSketchTransform => Plane == null ? new MathTransform(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 }) : Plane.Transform.Inverse();
        internal double[] ToModel(double[] p) => Plane == null ? p : Plane.Transform.Apply(p, 1);
        internal double[] Normal => Plane?.Normal ?? new double[] { 0, 0, 1 };
        public object GetReferenceEntity(ref int LType)
        {
            LType = (int)(Plane == null ? swSelectType_e.swSelNOTHING : swSelectType_e.swSelDATUMPLANES);
            return Plane;
        }
        public object GetSketchSegments() => Segments.ToArray<object>();

        /// <summary>Segments (construction geometry left out) joined where their end points meet.</summary>
        public object[] GetSketchContours()
        {
            var contours = new List<SketchContour>();
            foreach (var s in Segments.Where(s => !s.ConstructionGeometry))
            {
                var touching = contours.Where(c => c.Segments.Any(o => o.Touches(s))).ToList();
                var contour = touching.FirstOrDefault() ?? new SketchContour(this);
                if (touching.Count == 0)
                    contours.Add(contour);
                contour.Segments.Add(s);
                foreach (var other in touching.Skip(1))
                {
                    contour.Segments.AddRange(other.Segments);
                    contours.Remove(other);
                }
            }
            return contours.ToArray<object>();
        }

        /// <summary>
        /// This stub reports only empty sketches and open contours, whereas SolidWorks also reports
        /// other faults, such as self-intersecting contours.
        /// </summary>
        public int CheckFeatureUse(int Usage, ref int OpenCount, ref int ClosedCount)
        {
            var contours = GetSketchContours().Cast<SketchContour>().ToList();
            ClosedCount = contours.Count(c => c.IsClosed());
            OpenCount = contours.Count - ClosedCount;
            if (contours.Count == 0)
                return (int)swSketchCheckFeatureStatus_e.swSketchCheckFeature_EmptySketch;
            return (int)(Usage != (int)swSketchCheckFeatureProfileUsage_e.swSketchCheckFeature_CUTEXTRUDETHIN && OpenCount > 0
                ? swSketchCheckFeatureStatus_e.swSketchCheckFeature_OpenContours : swSketchCheckFeatureStatus_e.swSketchCheckFeature_OK);
        }

        /// <summary>The points of the sketch (of its profile, construction left out, when profile is set) in model space.</summary>
        internal IEnumerable<double[]> ModelPoints(bool profile) =>
            (profile ? Segments.Where(s => !s.ConstructionGeometry).SelectMany(s => s.Extremes()) : Points.Select(p => p.Coords)).Select(ToModel);

        public override bool GetBox(ref object Box)
        {
            var pts = ModelPoints(false).ToList();
            if (pts.Count == 0)
                return false;
            Box = Geometry.Bounds(pts);
            return true;
        }

        internal SketchPoint AddPoint(double x, double y, double z)
        {
            var p = new SketchPoint(this, ++LastEntityId, x, y, z);
            Points.Add(p);
            Doc.Changed();
            return p;
        }

        internal SketchSegment Add(SketchSegment s)
        {
            Segments.Add(s);
            Doc.Changed();
            return s;
        }
    }

    public class SketchPoint : Entity
    {
        internal readonly Sketch Sketch;
        internal readonly int Id;

        internal SketchPoint(Sketch sketch, int id, double x, double y, double z)
        {
            Doc = sketch.Doc;
            Sketch = sketch;
            Id = id;
            X = x;
            Y = y;
            Z = z;
        }

        internal override string SelType => "SKETCHPOINT";
        internal override string SelName => "Point" + Id + "@" + Sketch.Name;
        internal double[] Coords => new[] { X, Y, Z };
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public int[] GetID() => new[] { Sketch.Id, Id };
        public Sketch GetSketch() => Sketch;
    }

    public class SketchSegment : Entity
    {
        internal readonly Sketch Sketch;
        internal readonly int Id;
        internal readonly swSketchSegments_e Kind;
        internal readonly SketchPoint Start, End;

        internal SketchSegment(Sketch sketch, swSketchSegments_e kind, SketchPoint start, SketchPoint end)
        {
            Doc = sketch.Doc;
            Sketch = sketch;
            Kind = kind;
            Start = start;
            End = end;
            Id = ++sketch.LastEntityId;
        }

        internal override string SelType => "SKETCHSEGMENT";
        internal override string SelName => (Kind == swSketchSegments_e.swSketchLINE ? "Line" : "Arc") + Id + "@" + Sketch.Name;
        public bool ConstructionGeometry { get; set; }
        public string Layer { get; set; } = "";
        public int[] GetID() => new[] { Sketch.Id, Id };
        public new int GetType() => (int)Kind;
        public Sketch GetSketch() => Sketch;
        public virtual double GetLength() => Geometry.Norm(Geometry.Sub(End.Coords, Start.Coords));
        internal virtual IEnumerable<double[]> Extremes() => new[] { Start.Coords, End.Coords };
        internal bool Touches(SketchSegment o) =>
            new[] { Start, End }.Any(p => new[] { o.Start, o.End }.Any(q => Geometry.Norm(Geometry.Sub(p.Coords, q.Coords)) < 1e-9));
        public object GetStartPoint2() => Start;
        public object GetEndPoint2() => End;
    }

    public class SketchLine : SketchSegment
    {
        internal SketchLine(Sketch sketch, SketchPoint start, SketchPoint end) : base(sketch, swSketchSegments_e.swSketchLINE, start, end) { }
    }

    /// <summary>An arc in the sketch's XY plane about its centre; a full circle when start and end are one point.</summary>
    public class SketchArc : SketchSegment
    {
        internal readonly SketchPoint Center;
        internal readonly int Direction;

        internal SketchArc(Sketch sketch, SketchPoint center, SketchPoint start, SketchPoint end, int direction)
            : base(sketch, swSketchSegments_e.swSketchARC, start, end)
        {
            Center = center;
            Direction = direction >= 0 ? 1 : -1;
        }

        public object GetCenterPoint2() => Center;
        public double GetRadius() => Geometry.Norm(Geometry.Sub(Start.Coords, Center.Coords));
        public int GetRotationDir() => Direction;
        public object GetNormalVector() => new double[] { 0, 0, Direction };
        public bool IsCircle() => Start == End;
        double Sweep
        {
            get
            {
                if (IsCircle())
                    return 2 * Math.PI;
                double a = Math.Atan2(End.Y - Center.Y, End.X - Center.X) - Math.Atan2(Start.Y - Center.Y, Start.X - Center.X);
                a *= Direction;
                return a <= 0 ? a + 2 * Math.PI : a;
            }
        }
        public override double GetLength() => GetRadius() * Sweep;
        internal override IEnumerable<double[]> Extremes()
        {
            double r = GetRadius();
            var c = Center.Coords;
            return new[] { new[] { c[0] - r, c[1] - r, c[2] }, new[] { c[0] + r, c[1] + r, c[2] } };
        }
    }

    public class SketchContour
    {
        internal readonly Sketch Sketch;
        internal readonly List<SketchSegment> Segments = new List<SketchSegment>();
        internal SketchContour(Sketch sketch) { Sketch = sketch; }

        public object[] GetSketchSegments() => Segments.ToArray<object>();
        /// <summary>Closed when every end point is shared by exactly two segment ends.</summary>
        public bool IsClosed() => Segments.SelectMany(s => new[] { s.Start, s.End })
            .GroupBy(p => Geometry.Text(p.Coords.Select(v => Math.Round(v, 9)).ToArray())).All(g => g.Count() == 2);
        public Sketch GetSketch() => Sketch;
        public bool Select2(bool Append, SelectData Data) => Sketch.Doc.SelectionManager.Select(this, Append, Data);
    }

    /// <summary>Opens and closes the document's sketches and adds entities (in sketch coordinates) to the active one.</summary>
    public class SketchManager
    {
        readonly ModelDoc2 _doc;
        internal SketchManager(ModelDoc2 doc) { _doc = doc; }

        public Sketch ActiveSketch { get; internal set; }
        /// <summary>
        /// Has no effect in this stub; in SolidWorks, true adds entities straight to the database,
        /// skipping snapping and inferencing.
        /// </summary>
        public bool AddToDB { get; set; }
        /// <summary>
        /// Also ignored here; in SolidWorks, false keeps new entities from being drawn until the
        /// sketch is redrawn.
        /// </summary>
        public bool DisplayWhenAdded { get; set; } = true;

        /// <summary>Closes the active sketch, or opens a new 2D sketch on the selected plane.</summary>
        public void InsertSketch(bool UpdateEditRebuild)
        {
            // UpdateEditRebuild is ignored: closing a sketch here never rebuilds the model,
            // whereas SolidWorks rebuilds it when the argument is true.
            if (ActiveSketch != null)
            {
                ActiveSketch = null;
                return;
            }
            var plane = _doc.SelectionManager.Selected(-1).OfType<RefPlane>().FirstOrDefault();
            if (plane != null)
                ActiveSketch = _doc.AddFeature(new Sketch(_doc, _doc.NextName("Sketch"), plane));
        }

        /// <summary>Closes the active sketch, or opens a new 3D sketch.</summary>
        public void Insert3DSketch(bool UpdateEditRebuild) =>
            ActiveSketch = ActiveSketch != null ? null : _doc.AddFeature(new Sketch(_doc, _doc.NextName("3DSketch"), null));

        /// <summary>A plane in the active 3D sketch through the selected entities.</summary>
        public bool CreateSketchPlane(int FirstConstraint, int SecondConstraint, int ThirdConstraint) =>
            ActiveSketch != null && ActiveSketch.Is3D() && _doc.SelectionManager.Selected(-1).Any();

        public SketchPoint CreatePoint(double X, double Y, double Z) => ActiveSketch?.AddPoint(X, Y, Z);

        public SketchSegment CreateLine(double X1, double Y1, double Z1, double X2, double Y2, double Z2)
        {
            var s = ActiveSketch;
            return s?.Add(new SketchLine(s, s.AddPoint(X1, Y1, Z1), s.AddPoint(X2, Y2, Z2)));
        }

        public SketchSegment CreateCircleByRadius(double Xc, double Yc, double Zc, double Radius) =>
            CreateCircle(Xc, Yc, Zc, Xc + Radius, Yc, Zc);

        public SketchSegment CreateCircle(double XC, double YC, double Zc, double XP, double YP, double Zp)
        {
            var s = ActiveSketch;
            if (s == null)
                return null;
            var p = s.AddPoint(XP, YP, Zp);
            return s.Add(new SketchArc(s, s.AddPoint(XC, YC, Zc), p, p, 1));
        }

        public SketchSegment CreateArc(double XC, double YC, double Zc, double Xp1, double Yp1, double Zp1, double Xp2, double Yp2, double Zp2, short Direction)
        {
            var s = ActiveSketch;
            return s?.Add(new SketchArc(s, s.AddPoint(XC, YC, Zc), s.AddPoint(Xp1, Yp1, Zp1), s.AddPoint(Xp2, Yp2, Zp2), Direction));
        }

        /// <summary>The circle through three points of the sketch plane.</summary>
        public SketchSegment PerimeterCircle(double X1, double Y1, double X2, double Y2, double X3, double Y3)
        {
            double d = 2 * (X1 * (Y2 - Y3) + X2 * (Y3 - Y1) + X3 * (Y1 - Y2));
            if (Math.Abs(d) < 1e-15)
                return null;
            double a = X1 * X1 + Y1 * Y1, b = X2 * X2 + Y2 * Y2, c = X3 * X3 + Y3 * Y3;
            double x = (a * (Y2 - Y3) + b * (Y3 - Y1) + c * (Y1 - Y2)) / d, y = (a * (X3 - X2) + b * (X1 - X3) + c * (X2 - X1)) / d;
            return CreateCircle(x, y, 0, X1, Y1, 0);
        }
    }
}
