// Stand-in for SolidWorks (a CAD system that can't run here): bodies (name, visibility, box, faces), their faces
// (the planes of the box and of the features cut into it), vertices, and what callers read of their surfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public class Body2 : Entity, IBody2
    {
        internal double[] Box;
        internal bool Hidden;
        internal bool SheetMetal;
        internal int Kind = (int)swBodyType_e.swSolidBody;
        internal readonly List<Feature> Features = new List<Feature>();
        internal readonly List<Face2> Faces = new List<Face2>();

        internal Body2(ModelDoc2 doc, string name, double[] box, Feature feature)
        {
            Doc = doc;
            Name = name;
            Box = box;
            if (feature == null)
                return;
            Features.Add(feature);
            AddFaces(box, feature);
        }

        internal override string SelType => "SOLIDBODY";
        internal override string SelName => Name;
        internal bool Live => Features.Count == 0 || !Features[0].Suppressed;
        /// <summary>Faces and features of the features not suppressed.</summary>
        internal IEnumerable<Face2> LiveFaces => Faces.Where(f => f.Feature == null || !f.Feature.Suppressed);
        IEnumerable<Feature> LiveFeatures => Features.Where(f => !f.Suppressed);

        /// <summary>The six faces of a box, made by the feature.</summary>
        internal void AddFaces(double[] box, Feature feature)
        {
            for (int k = 0; k < 3; k++)
                for (int s = 0; s < 2; s++)
                {
                    var b = (double[])box.Clone();
                    b[k] = b[k + 3] = box[k + 3 * s];
                    var n = new double[3];
                    n[k] = s == 0 ? -1 : 1;
                    Faces.Add(new Face2(this, feature, b, n, Doc.NewId()));
                }
        }

        public string Name { get; set; }
        public bool Visible => !Hidden;
        public new int GetType() => Kind;
        public Face2 GetFirstFace() => LiveFaces.FirstOrDefault();
        object IBody2.GetFirstFace() => GetFirstFace();
        public int GetFaceCount() => LiveFaces.Count();
        public object GetFaces() => LiveFaces.ToArray<object>();
        public object GetBodyBox() => Box.Clone();
        public string GetSelectionId() => Name;
        public bool IsSheetMetal() => SheetMetal;
        public int GetFeatureCount() => LiveFeatures.Count();
        public object GetFeatures() => LiveFeatures.ToArray<object>();
        public bool HasMaterialPropertyValues() => Doc.MaterialPropertyValues != null;
        /// <summary>
        /// FaceList is ignored and an empty Tessellation comes back, whereas SolidWorks tessellates
        /// the faces it is given.
        /// </summary>
        public object GetTessellation(object FaceList) => new Tessellation();
        /// <summary>Writes the body as the stand-in's XML.</summary>
        public void Save(object StreamIn) => ToXml().Save((Stream)StreamIn);

        internal XElement ToXml() => new XElement("Body", new XAttribute("name", Name), new XAttribute("visible", Visible),
            new XAttribute("sheetMetal", SheetMetal), new XAttribute("box", Geometry.Text(Box)),
            new XAttribute("features", string.Join(" ", Features.Select(f => f.Id))),
            Faces.Select(f => new XElement("Face", new XAttribute("id", f.Id), new XAttribute("feature", f.Feature?.Id ?? 0), new XAttribute("box", Geometry.Text(f.Box)), new XAttribute("normal", Geometry.Text(f.Normal)))));
    }

    /// <summary>A planar face: its box (one extent zero along the normal) and the feature that made it.</summary>
    public class Face2 : Entity
    {
        internal readonly Body2 Body;
        internal readonly Feature Feature;
        internal readonly double[] Box, Normal;
        internal int Id;
        internal readonly Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();

        internal Face2(Body2 body, Feature feature, double[] box, double[] normal, int id)
        {
            Doc = body.Doc;
            Body = body;
            Feature = feature;
            Box = box;
            Normal = normal;
            Id = id;
        }

        internal override string SelType => "FACE";
        /// <summary>A name of its own, kept in the document file, so that a persistent reference finds the face again.</summary>
        internal override string SelName => "Face" + Id;
        int Axis => Array.FindIndex(Normal, v => v != 0);
        int U => (Axis + 1) % 3;
        int V => (Axis + 2) % 3;
        double Extent(int k) => Box[k + 3] - Box[k];

        public int GetFaceId() => Id;
        public double[] MaterialPropertyValues { get; set; }
        public string MaterialIdName { get; set; } = "";
        public string MaterialUserName { get; set; } = "";
        public bool HasMaterialPropertyValues() => MaterialPropertyValues != null;
        public Body2 GetBody() => Body;
        public object GetFeature() => Feature;
        public int GetFeatureId() => Feature?.Id ?? 0;
        public object GetSurface() => new Surface(this);
        public Texture GetTexture(string ConfigName) => Textures.TryGetValue(ConfigName, out var t) ? t : null;
        public double GetArea() => Extent(U) * Extent(V);
        /// <summary>The two corners [xmin, ymin, zmin, xmax, ymax, zmax].</summary>
        public object GetBox() => Box.Clone();
        public double[] GetUVBounds() => new[] { 0, Extent(U), 0, Extent(V) };
        public double[] ReverseEvaluate(double PositionX, double PositionY, double PositionZ)
        {
            var p = new[] { PositionX, PositionY, PositionZ };
            return new[] { p[U] - Box[U], p[V] - Box[V] };
        }
        internal double[] Corner(int i, int j)
        {
            var p = new[] { Box[0], Box[1], Box[2] };
            p[U] += i * Extent(U);
            p[V] += j * Extent(V);
            return p;
        }

        /// <summary>No tracking IDs are set on the stand-in's faces.</summary>
        public int GetTrackingIDsCount(int CookieIn) => 0;

        // The face as two triangles (corners 00 10 11, 00 11 01) and as one strip (00 10 01 11).
        float[] F(IEnumerable<double[]> points) => points.SelectMany(p => p).Select(d => (float)d).ToArray();
        /// <summary>
        /// NoConversion is ignored here, whereas SolidWorks takes the flag into account when it
        /// returns the triangle data.
        /// </summary>
        public object GetTessTriangles(bool NoConversion) => F(new[] { Corner(0, 0), Corner(1, 0), Corner(1, 1), Corner(0, 0), Corner(1, 1), Corner(0, 1) });
        public int GetTessTriangleCount() => 2;
        public object GetTessNorms() => F(Enumerable.Repeat(Normal, 6));
        /// <summary>
        /// These are fixed texture coordinates for the two triangles, the same for every face,
        /// where SolidWorks computes them from the face.
        /// </summary>
        public object GetTessTextures() => new[] { 0, 0, 1, 0, 1, 1, 0, 0, 1, 1, 0, 1.0 };
        public object GetTessTriStrips(bool NoConversion) => F(new[] { new double[] { 1, 4, 0 }, Corner(0, 0), Corner(1, 0), Corner(0, 1), Corner(1, 1) });
        public object GetTessTriStripNorms() => F(new[] { new double[] { 1, 4, 0 } }.Concat(Enumerable.Repeat(Normal, 4)));
        public object GetTessTriStripEdges() => new long[] { 1, 4, 0, -1, 1, 1 };

        IEnumerable<Decal> Decals => Doc.Decals.Where(d => ((object[])d.GetEntities() ?? new object[0]).Any(e => e == this || e == Body));
        public int GetDecalsCount() => Decals.Count();
        public object GetAllDecalProperties() => Decals.Select(d => new FaceDecalProperties(d, this)).ToArray();
        public bool IGetDecalProperties(Decal Decal, ref FaceDecalProperties Properties)
        {
            Properties = Decals.Contains(Decal) ? new FaceDecalProperties(Decal, this) : null;
            return Properties != null;
        }
    }

    public class Vertex : Entity { }

    /// <summary>The plane of a face, as a degree-1 B-spline through its four corners.</summary>
    public class Surface
    {
        readonly Face2 _face;
        internal Surface(Face2 face) { _face = face; }
        public object Parameterization2() => new SurfaceParameterizationData();
        /// <summary>
        /// WantRational, ForceNonPeriodic, Parameterization and Tolerance are all ignored, so the
        /// result is always a non-rational, degree-1 patch with clamped knots, unlike SolidWorks,
        /// which builds the spline from those arguments.
        /// </summary>
        public BSurfParamData GetBSurfParams3(bool WantRational, bool ForceNonPeriodic, object Parameterization, double Tolerance, out bool IsRational)
        {
            IsRational = false;
            var b = _face.GetUVBounds();
            return new BSurfParamData { UKnots = new[] { 0, 0, b[1], b[1] }, VKnots = new[] { 0, 0, b[3], b[3] }, Face = _face };
        }
    }

    public class SurfaceParameterizationData
    {
        /// <summary>Degree and control point count of each direction.</summary>
        public object UProperties => new[] { 1, 2 };
        public object VProperties => new[] { 1, 2 };
    }

    public class BSurfParamData
    {
        internal Face2 Face;
        public object UKnots { get; internal set; }
        public object VKnots { get; internal set; }
        public int ControlPointRowCount => 2;
        public int ControlPointColumnCount => 2;
        public object GetControlPoints(int Row, int Column) => Face.Corner(Row - 1, Column - 1);
    }

    /// <summary>A body's tessellation (nothing here reads it).</summary>
    public class Tessellation { }

    public class EnumBodies2
    {
        readonly Queue<Body2> _bodies;
        internal EnumBodies2(IEnumerable<Body2> bodies) { _bodies = new Queue<Body2>(bodies); }
        /// <summary>
        /// Celt is ignored and at most one body is fetched per call, whereas a SolidWorks
        /// enumerator returns up to Celt items at once.
        /// </summary>
        public void Next(int Celt, out Body2 Rgelt, ref int PceltFetched)
        {
            Rgelt = _bodies.Count > 0 ? _bodies.Dequeue() : null;
            PceltFetched = Rgelt == null ? 0 : 1;
        }
    }
}
