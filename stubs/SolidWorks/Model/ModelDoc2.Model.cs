// Stand-in for SolidWorks (a CAD system that can't run here): the model part of documents: feature tree, bodies,
// sketches, selection, equations and sheet metal, and their place in the document's XML:
//   <Feature name="" type="" id="" [suppressed="config;config"] [hidden="true"] [parents="id id"] [description=""]
//            [thickness="m" (sheet-metal data)] [origin/xAxis/yAxis="x y z" (plane)] [plane="id" (2D sketch)]>
//     <Point id="" x="" y="" z=""/> <Segment id="" kind="line|arc" start="" end="" [center="" direction=""] [construction="true"] layer=""/>
//     <Feature .../> (sub-features)
//   </Feature>
//   <Body name="" visible="" sheetMetal="" box="xmin ymin zmin xmax ymax zmax" features="id id"><Face [id=""] feature="" box="" normal=""/></Body>
//   <Equation>"D1@Sketch1" = 10</Equation>
// A new part holds "Solid Bodies", "Material < not specified >", "Front Plane", "Top Plane", "Right Plane" and "Origin";
// a new assembly the three planes, "Origin" and "Mates". A sheet-metal part is written as a feature with a thickness
// (e.g. type "SMBaseFlange") and a "FlatPattern" feature whose parent it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public partial class ModelDoc2
    {
        /// <summary>
        /// Keeps a part's or assembly's feature tree, bodies and equations in memory in imitation
        /// of the SolidWorks model API, and writes them to and reads them from the document's XML.
        /// SaveModel and LoadModel link features to their parents and bodies by integer ids.
        /// LoadModel resolves parents only after every feature has been read, so a feature may name
        /// a parent that appears later in the file. Find locates objects by the same name and type
        /// strings that SelectByID2, the persist references and Parameter use, and Delete removes
        /// them. The selection is kept by SelectionMgr, and the delete and suppress operations act
        /// on whatever it holds.
        /// </summary>
        List<Feature> _tree;
        int _lastId;
        SketchManager _sketchManager;
        FeatureManager _featureManager;
        SelectionMgr _selectionManager;
        internal readonly List<Body2> Bodies = new List<Body2>();
        internal readonly EquationMgr Equations = new EquationMgr();

        internal List<Feature> Tree
        {
            get
            {
                if (_tree == null)
                {
                    _tree = new List<Feature>();
                    DefaultTree();
                }
                return _tree;
            }
        }

        void DefaultTree()
        {
            if (this is DrawingDoc)
                return;
            if (this is PartDoc)
            {
                AddFeature(new BodyFolder(this, "Solid Bodies"));
                AddFeature(new Feature(this, "Material < not specified >", "MaterialFolder"));
            }
            double[] x = { 1, 0, 0 }, y = { 0, 1, 0 }, z = { 0, 0, 1 }, o = { 0, 0, 0 };
            AddFeature(new RefPlane(this, "Front Plane", o, x, y));
            AddFeature(new RefPlane(this, "Top Plane", o, x, Geometry.Scale(z, -1)));
            AddFeature(new RefPlane(this, "Right Plane", o, Geometry.Scale(z, -1), y));
            AddFeature(new Feature(this, "Origin", "OriginProfileFeature"));
            if (this is AssemblyDoc)
                AddFeature(new Feature(this, "Mates", "MateGroup"));
            AddFeature(EnvFolder());
        }

        internal int NewId() => ++_lastId;
        internal T AddFeature<T>(T feature) where T : Feature
        {
            Tree.Add(feature);
            Changed();
            return feature;
        }
        internal string NextName(string stem)
        {
            int n = 1;
            while (FeatureByName(stem + n) != null)
                n++;
            return stem + n;
        }
        static IEnumerable<Feature> Flatten(IEnumerable<Feature> features) => features.SelectMany(f => new[] { f }.Concat(Flatten(f.Subs)));
        internal List<Feature> AllFeatures() => Flatten(Tree).ToList();
        internal IEnumerable<Body2> LiveBodies() => Bodies.Where(b => b.Live);
        internal void Move(Feature f, Feature folder)
        {
            f.Siblings.Remove(f);
            f.Owner = folder;
            folder.Subs.Add(f);
            Changed();
        }

        public SketchManager SketchManager => _sketchManager ?? (_sketchManager = new SketchManager(this));
        public FeatureManager FeatureManager => _featureManager ?? (_featureManager = new FeatureManager(this));
        public SelectionMgr SelectionManager => _selectionManager ?? (_selectionManager = new SelectionMgr(this));

        public object FirstFeature() => Tree.FirstOrDefault();
        public Feature FeatureByName(string Name) => AllFeatures().FirstOrDefault(f => f.Name == Name);
        public int GetFeatureCount() => AllFeatures().Count;
        /// <summary>0 is the last feature.</summary>
        public object FeatureByPositionReverse(int Num)
        {
            var all = AllFeatures();
            return Num >= 0 && Num < all.Count ? all[all.Count - 1 - Num] : null;
        }
        public EquationMgr GetEquationMgr() => Equations;
        /// <summary>The dimension of that name ("D1@Sketch1"), found as SelectByID2 finds it.</summary>
        public object Parameter(string Name)
        {
            object found = null;
            FindObject(Name, "DIMENSION", ref found);
            return found is DisplayDimension d ? d.GetDimension2(0) : found ?? Parameters.FirstOrDefault(p => p.Name == Name);
        }
        public string GetEntityName(object Entity) => (Entity as Entity)?.ModelName ?? "";

        public void ClearSelection2(bool All) => SelectionManager.Items.Clear();
        internal IEnumerable<object> SelectedObjects() => SelectionManager.Selected(-1).ToList();

        /// <summary>Suppresses or unsuppresses the selected features; the rebuild that follows clears the selection.</summary>
        bool SetSuppression(int action)
        {
            var done = SelectionManager.Selected(-1).OfType<Feature>().ToList().Select(f => f.SetSuppression2(action, (int)swInConfigurationOpts_e.swThisConfiguration, null)).Count() > 0;
            SelectionManager.Items.Clear();
            return done;
        }
        public bool EditSuppress2() => SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature);
        public bool EditUnsuppress2() => SetSuppression((int)swFeatureSuppressionAction_e.swUnSuppressFeature);
        public void EditDelete() => Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed);

        /// <summary>Edits the selected sketch.</summary>
        public void EditSketch() => SketchManager.ActiveSketch = SelectionManager.Selected(-1).OfType<Sketch>().FirstOrDefault() ?? SketchManager.ActiveSketch;
        /// <summary>Closes the sketch being edited, or opens a new one on the selected plane.</summary>
        public void InsertSketch() => SketchManager.InsertSketch(true);
        public void BlankSketch()
        {
            foreach (var s in SelectionManager.Selected(-1).OfType<Sketch>())
                s.Hidden = true;
        }

        internal IEnumerable<Feature> FlatPatterns => AllFeatures().Where(f => f.TypeName == "FlatPattern");
        /// <summary>2 flattened, 3 folded, 0 no sheet metal.</summary>
        public int GetBendState() => !FlatPatterns.Any() ? 0 : FlatPatterns.Any(f => !f.Suppressed) ? 2 : 3;
        public int SetBendState(int BendState)
        {
            if (!FlatPatterns.Any() || (BendState != 2 && BendState != 3))
                return 1;
            foreach (var f in FlatPatterns)
                f.SetSuppression2((int)(BendState == 2 ? swFeatureSuppressionAction_e.swUnSuppressFeature : swFeatureSuppressionAction_e.swSuppressFeature),
                    (int)swInConfigurationOpts_e.swThisConfiguration, null);
            return 0;
        }

        /// <summary>The name SelectByID2 finds the object by, and its type.</summary>
        internal string NameOf(object o) => o is Entity e ? e.SelName : o is Configuration c ? c.Name : o is Component2 m ? m.Name2 + "@" + Path.GetFileNameWithoutExtension(GetTitle()) : null;
        internal string TypeOf(object o) => o is Entity e ? e.SelType : o is Configuration ? "CONFIGURATIONS" : o is Component2 ? "COMPONENT" : null;

        partial void FindObject(string name, string type, ref object found);
        partial void DeleteObject(object item, ref bool done);

        internal object Find(string name, string type)
        {
            IEnumerable<object> all = AllFeatures().Cast<object>().Concat(Bodies).Concat(Bodies.SelectMany(b => b.Faces))
                .Concat(AllFeatures().OfType<Sketch>().SelectMany(s => s.Points.Cast<object>().Concat(s.Segments))).Concat(Configurations);
            if (this is AssemblyDoc a)
                all = all.Concat(a.GetComponents(false));
            var found = all.FirstOrDefault(o => (NameOf(o) == name || (o is Component2 m && m.Name2 == name))
                && (type == "" || string.Equals(TypeOf(o), type, StringComparison.OrdinalIgnoreCase) || (o is Feature && type == "BODYFEATURE")));
            if (found == null)
                FindObject(name, type, ref found);
            return found;
        }

        /// <summary>Removes the object from the document; a feature takes its sub-features along, and with children its dependants.</summary>
        internal bool Delete(object item, bool children)
        {
            switch (item)
            {
                case Feature f:
                    if (f.Siblings.Remove(f))
                    {
                        var gone = Flatten(new[] { f }).ToList();
                        Bodies.RemoveAll(b => gone.Contains(b.Features.FirstOrDefault()));
                        foreach (var b in Bodies)
                        {
                            b.Features.RemoveAll(gone.Contains);
                            b.Faces.RemoveAll(x => gone.Contains(x.Feature));
                        }
                        foreach (var d in AllFeatures().Where(d => d.Parents.Intersect(gone).Any()).ToList())
                            if (children)
                                Delete(d, true);
                            else
                                d.Parents.RemoveAll(gone.Contains);
                    }
                    return true;
                case Body2 b:
                    return Bodies.Remove(b);
                case SketchSegment s:
                    return s.Sketch.Segments.Remove(s);
                case SketchPoint p:
                    return p.Sketch.Points.Remove(p);
                case Configuration c:
                    return DeleteConfiguration2(c.Name);
                case Component2 m when this is AssemblyDoc a:
                    return a.Components.Remove(m);
            }
            bool done = false;
            DeleteObject(item, ref done);
            return done;
        }

        /// <summary>Writes a part file holding only the body (with the new part's features and this document's properties).</summary>
        internal void WriteBodyPart(Body2 body, string file)
        {
            file = file.Replace('\\', Path.DirectorySeparatorChar);
            var part = new PartDoc();
            var imported = part.AddFeature(new Feature(part, "Imported1", "BaseBody"));
            part.Bodies.Add(new Body2(part, body.Name, body.Box, imported) { SheetMetal = body.SheetMetal });
            var root = ToXml();
            root.Elements().Where(e => e.Name == "Feature" || e.Name == "Body" || e.Name == "Equation").Remove();
            part.SaveModel(root);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            root.Save(file);
        }

        /// <summary>The box of the live bodies (of a part) or of the components (of an assembly), in this document's space.</summary>
        internal double[] ModelBox()
        {
            var boxes = this is AssemblyDoc a
                ? a.Components.Where(c => !c.IsSuppressed()).Select(c => (c.GetModelDoc2() as ModelDoc2)?.ModelBox() is double[] b ? Geometry.Move(b, c.Transform) : null)
                : LiveBodies().Select(b => b.Box);
            var list = boxes.Where(b => b != null).ToList();
            return list.Count == 0 ? new double[6] : Geometry.Union(list);
        }

        /// <summary>
        /// The volume here is the sum of each live body's bounding-box volume, so a body that is
        /// not a box is overstated; SolidWorks measures the solid itself.
        /// </summary>
        partial void ComputeVolume(ref double volume) => volume = LiveBodies().Sum(b => (b.Box[3] - b.Box[0]) * (b.Box[4] - b.Box[1]) * (b.Box[5] - b.Box[2]));

        partial void SaveModel(XElement root)
        {
            foreach (var f in Tree)
                root.Add(FeatureXml(f));
            foreach (var b in Bodies)
                root.Add(b.ToXml());
            foreach (var e in Equations.Equations)
                root.Add(new XElement("Equation", e));
        }

        static string T(double[] a) => Geometry.Text(a);

        XElement FeatureXml(Feature f)
        {
            var x = new XElement("Feature", new XAttribute("name", f.Name), new XAttribute("type", f.TypeName), new XAttribute("id", f.Id));
            if (f.SuppressedIn.Count > 0)
                x.Add(new XAttribute("suppressed", string.Join(";", f.SuppressedIn)));
            if (f.Hidden)
                x.Add(new XAttribute("hidden", true));
            if (f.Parents.Count > 0)
                x.Add(new XAttribute("parents", string.Join(" ", f.Parents.Select(p => p.Id))));
            if (f.Description != "")
                x.Add(new XAttribute("description", f.Description));
            if (f.Definition is SheetMetalFeatureData sm)
                x.Add(new XAttribute("thickness", sm.Thickness.ToString("R", CultureInfo.InvariantCulture)));
            if (f is RefPlane p)
                x.Add(new XAttribute("origin", T(p.Origin)), new XAttribute("xAxis", T(p.XAxis)), new XAttribute("yAxis", T(p.YAxis)));
            if (f is Sketch s)
            {
                if (s.Plane != null)
                    x.Add(new XAttribute("plane", s.Plane.Id));
                x.Add(s.Points.Select(q => new XElement("Point", new XAttribute("id", q.Id), new XAttribute("coords", T(q.Coords)))));
                x.Add(s.Segments.Select(g =>
                {
                    var e = new XElement("Segment", new XAttribute("id", g.Id), new XAttribute("kind", g is SketchArc ? "arc" : "line"),
                        new XAttribute("start", g.Start.Id), new XAttribute("end", g.End.Id), new XAttribute("construction", g.ConstructionGeometry), new XAttribute("layer", g.Layer));
                    if (g is SketchArc a)
                        e.Add(new XAttribute("center", a.Center.Id), new XAttribute("direction", a.Direction));
                    return e;
                }));
            }
            if (f.TypeName != "EnvFolder")
                x.Add(f.Subs.Select(FeatureXml));
            return x;
        }

        partial void LoadModel(XElement root)
        {
            if (root.Elements("Feature").Any())
                _tree = new List<Feature>();
            var byId = new Dictionary<int, Feature>();
            var parents = new List<(Feature, string)>();
            Feature Read(XElement x, Feature owner)
            {
                string name = (string)x.Attribute("name"), type = (string)x.Attribute("type");
                double[] V(string a) => Geometry.Parse((string)x.Attribute(a));
                Feature f = type == "RefPlane" ? new RefPlane(this, name, V("origin"), V("xAxis"), V("yAxis"))
                    : type == "ProfileFeature" || type == "3DProfileFeature" ? new Sketch(this, name, type == "ProfileFeature" ? (RefPlane)byId[(int)x.Attribute("plane")] : null)
                    : type == "SolidBodyFolder" ? new BodyFolder(this, name)
                    : type == "FlatPatternFolder" ? new FlatPatternFolder(this, name)
                    : type == "SheetMetalFolder" ? new SheetMetalFolder(this, name)
                    : type == "EnvFolder" ? EnvFolder()
                    : type.StartsWith("Mate") && type != "MateGroup" ? new Mate2(this, name) { TypeName = type }
                    : new Feature(this, name, type);
                f.Id = (int?)x.Attribute("id") ?? f.Id;
                _lastId = Math.Max(_lastId, f.Id);
                byId[f.Id] = f;
                f.Owner = owner;
                f.Description = (string)x.Attribute("description") ?? "";
                f.Hidden = (bool?)x.Attribute("hidden") ?? false;
                foreach (var c in ((string)x.Attribute("suppressed") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    f.SuppressedIn.Add(c);
                if (x.Attribute("thickness") != null)
                    f.Definition = new SheetMetalFeatureData { Thickness = (double)x.Attribute("thickness") };
                if (x.Attribute("parents") != null)
                    parents.Add((f, (string)x.Attribute("parents")));
                if (f is Sketch s)
                {
                    var points = x.Elements("Point").ToDictionary(e => (int)e.Attribute("id"), e =>
                    {
                        var c = Geometry.Parse((string)e.Attribute("coords"));
                        return new SketchPoint(s, (int)e.Attribute("id"), c[0], c[1], c[2]);
                    });
                    s.Points.AddRange(points.Values);
                    foreach (var e in x.Elements("Segment"))
                    {
                        int id = (int)e.Attribute("id");
                        s.LastEntityId = id - 1;
                        SketchPoint P(string a) => points[(int)e.Attribute(a)];
                        var g = (string)e.Attribute("kind") == "arc" ? new SketchArc(s, P("center"), P("start"), P("end"), (int)e.Attribute("direction")) : (SketchSegment)new SketchLine(s, P("start"), P("end"));
                        g.ConstructionGeometry = (bool)e.Attribute("construction");
                        g.Layer = (string)e.Attribute("layer") ?? "";
                        s.Segments.Add(g);
                    }
                    s.LastEntityId = points.Keys.Concat(s.Segments.Select(g => g.Id)).DefaultIfEmpty(0).Max();
                }
                f.Subs.AddRange(x.Elements("Feature").Select(c => Read(c, f)));
                return f;
            }
            _tree?.AddRange(root.Elements("Feature").Select(x => Read(x, null)));
            foreach (var (f, ids) in parents)
                f.Parents.AddRange(ids.Split(' ').Select(i => byId[int.Parse(i)]));
            foreach (var x in root.Elements("Body"))
            {
                var features = ((string)x.Attribute("features") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(i => byId[int.Parse(i)]);
                var b = new Body2(this, (string)x.Attribute("name"), Geometry.Parse((string)x.Attribute("box")), null)
                { Hidden = (bool?)x.Attribute("visible") == false, SheetMetal = (bool?)x.Attribute("sheetMetal") ?? false };
                b.Features.AddRange(features);
                foreach (var e in x.Elements("Face"))
                {
                    int id = (int?)e.Attribute("id") ?? NewId();
                    _lastId = Math.Max(_lastId, id);
                    b.Faces.Add(new Face2(b, byId.TryGetValue((int)e.Attribute("feature"), out var ff) ? ff : null, Geometry.Parse((string)e.Attribute("box")), Geometry.Parse((string)e.Attribute("normal")), id));
                }
                Bodies.Add(b);
            }
            Equations.Equations.AddRange(root.Elements("Equation").Select(e => e.Value));
        }
    }

    public partial class ModelDocExtension
    {
        /// <summary>
        /// X, Y, Z, Callout and SelectOption are ignored here, and only the name and type find the
        /// object; SolidWorks can also pick an object by the point when the name is empty.
        /// </summary>
        public bool SelectByID2(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, object Callout, int SelectOption)
        {
            var found = Doc.Find(Name, Type);
            return found != null && Doc.SelectionManager.Select(found, Append, Mark);
        }

        public bool SelectByID(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, object Callout) =>
            SelectByID2(Name, Type, X, Y, Z, Append, Mark, Callout, 0);

        /// <summary>Selects the objects; returns how many were selected.</summary>
        public int MultiSelect2(object Objects, bool AppendFlag, SelectData Data)
        {
            if (!AppendFlag)
                Doc.SelectionManager.Items.Clear();
            return ((System.Collections.IEnumerable)Objects).Cast<object>().Count(o => Doc.SelectionManager.Select(o, true, Data));
        }

        public bool DeleteSelection2(int Options)
        {
            var items = Doc.SelectionManager.Selected(-1).ToList();
            Doc.SelectionManager.Items.Clear();
            bool done = items.Count > 0;
            foreach (var o in items)
                done &= Doc.Delete(o, (Options & (int)swDeleteSelectionOptions_e.swDelete_Children) != 0);
            Doc.Changed();
            return done;
        }

        /// <summary>A reference that stays valid across sessions: the object's type and name, as bytes.</summary>
        public object GetPersistReference3(object Dispatch)
        {
            // The reference is just the type and the name, so renaming the object makes
            // GetObjectByPersistReference3 fail to find it; in SolidWorks a persist reference
            // keeps following the renamed object.
            string name = Doc.NameOf(Dispatch);
            return name == null ? null : Encoding.UTF8.GetBytes(Doc.TypeOf(Dispatch) + "\n" + name);
        }

        public int IsSamePersistentID(object PersistId1, object PersistId2) =>
            (int)(PersistId1 is byte[] a && PersistId2 is byte[] b && a.SequenceEqual(b) ? swObjectEquality_e.swObjectSame : swObjectEquality_e.swObjectNotSame);

        public object GetObjectByPersistReference3(object PersistId, out int ErrorCode)
        {
            var parts = PersistId is byte[] b ? Encoding.UTF8.GetString(b).Split('\n') : new string[0];
            var found = parts.Length == 2 ? Doc.Find(parts[1], parts[0]) : null;
            ErrorCode = found == null ? 1 : 0;
            return found;
        }

        /// <summary>Objects of this document stand for themselves (the stand-in keeps no assembly-context copies).</summary>
        public object GetCorresponding(object Entity) => Doc.NameOf(Entity) == null ? null : Entity;
        public object GetCorrespondingEntity(object Entity) => GetCorresponding(Entity);
    }

    public partial class PartDoc
    {
        public object GetBodies2(int BodyType, bool BVisibleOnly) =>
            LiveBodies().Where(b => (BodyType == (int)swBodyType_e.swAllBodies || b.Kind == BodyType) && (!BVisibleOnly || b.Visible)).ToArray<object>();
        public EnumBodies2 EnumBodies3(int BodyType, bool VisibleOnly) => new EnumBodies2(((object[])GetBodies2(BodyType, VisibleOnly)).Cast<Body2>());
        public Feature FeatureById(int FeatureId) => AllFeatures().FirstOrDefault(f => f.Id == FeatureId);
        public object GetEntityByName(string Name, int EntityType) => Bodies.SelectMany(b => b.Faces).Cast<Entity>().Concat(Bodies).FirstOrDefault(e => e.ModelName == Name && e.GetType() == EntityType);
        public object GetNamedEntities() => Bodies.SelectMany(b => b.Faces).Cast<Entity>().Concat(Bodies).Where(e => e.ModelName != "").ToArray<object>();
        public double[] GetPartBox(bool NoUpdate) => ModelBox();

        /// <summary>Writes the selected (else all) flat patterns as DXF outlines of the sheet-metal body unfolded on its two
        /// largest extents: to the path for one pattern, else (or with a flat pattern folder) to "{pattern} - {file}" beside it.</summary>
        public bool ExportToDWG2(string FilePath, string ModelName, int Action, bool ExportToSingleFile, object Alignment, bool IsXDirFlipped, bool IsYDirFlipped, int SheetMetalOptions, object Views)
        {
            var patterns = SelectedObjects().OfType<Feature>().Where(f => f.TypeName == "FlatPattern").ToList();
            if (patterns.Count == 0)
                patterns = FlatPatterns.ToList();
            if (patterns.Count == 0)
                return false;
            var body = LiveBodies().FirstOrDefault(b => b.SheetMetal) ?? LiveBodies().FirstOrDefault();
            var size = body == null ? new double[2] : Enumerable.Range(0, 3).Select(k => body.Box[k + 3] - body.Box[k]).OrderByDescending(v => v).Take(2).ToArray();
            bool named = patterns.Count > 1 || GetFlatPatternFolder() != null;
            foreach (var p in patterns)
            {
                string file = named && !ExportToSingleFile ? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FilePath)), p.Name + " - " + Path.GetFileName(FilePath)) : FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                // Only a rectangle of the body's two largest box extents is drawn, scaled by 1000
                // (a box 0.2 by 0.1 by 0.002 gives a 200 by 100 outline on the pattern's layer).
                // SolidWorks exports the real unfolded outline with bend lines. ModelName, Action,
                // Alignment, the flip flags, SheetMetalOptions and Views are all ignored.
                var c = new[] { new[] { 0.0, 0 }, new[] { size[0], 0 }, new[] { size[0], size[1] }, new[] { 0, size[1] } };
                var dxf = new StringBuilder("0\nSECTION\n2\nENTITIES\n");
                for (int i = 0; i < 4; i++)
                    dxf.AppendFormat(CultureInfo.InvariantCulture, "0\nLINE\n8\n{0}\n10\n{1}\n20\n{2}\n30\n0\n11\n{3}\n21\n{4}\n31\n0\n", p.Name, c[i][0] * 1000, c[i][1] * 1000, c[(i + 1) % 4][0] * 1000, c[(i + 1) % 4][1] * 1000);
                File.WriteAllText(file, dxf.Append("0\nENDSEC\n0\nEOF\n").ToString());
                if (ExportToSingleFile)
                    break;
            }
            return true;
        }

        object GetFlatPatternFolder() => FeatureManager.GetFlatPatternFolder();
    }

    public partial class AssemblyDoc
    {
        public object GetBox(int Options) => ModelBox();
        public object GetFeatureScope(object Feature) => (Feature as Feature)?.Scope;
    }

    /// <summary>What a component is also known as.</summary>
    public class Component { }

    public partial class Component2 : Component
    {
        ModelDoc2 Model => GetModelDoc2() as ModelDoc2;
        public Feature FirstFeature() => Model?.FirstFeature() as Feature;
        public object[] GetBodies3(int BodyType, out object BodiesInfo)
        {
            var bodies = Model is PartDoc p ? (object[])p.GetBodies2(BodyType, false) : new object[0];
            BodiesInfo = bodies.Select(b => 0).ToArray();
            return bodies;
        }
        public bool Select4(bool Append, SelectData Data, bool ShowPopup) => Owner.SelectionManager.Select(this, Append, Data);
        /// <summary>
        /// This returns the model's own object, or null for an object from another document, with
        /// no assembly-context counterpart; SolidWorks returns the entity as it appears in the
        /// assembly.
        /// </summary>
        public object GetCorrespondingEntity(object Entity) => Entity is Entity e && e.Doc == Model ? Entity : null;
        public object GetBox(bool IncludeRefPlanes, bool IncludeSketches) => Model == null ? null : Geometry.Move(Model.ModelBox(), Transform);
    }
}
