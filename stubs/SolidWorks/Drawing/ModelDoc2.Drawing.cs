// Stand-in for SolidWorks (a CAD system that can't run here): a document's annotations, layers, views, cameras, lights,
// appearances, decals and design table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public partial class ModelDoc2
    {
        internal readonly List<Note> Notes = new List<Note>();
        internal readonly List<DisplayDimension> AddedDimensions = new List<DisplayDimension>();
        internal readonly List<Camera> Cameras = new List<Camera>();
        internal readonly List<RenderMaterial> RenderMaterials = new List<RenderMaterial>();
        internal readonly List<Decal> Decals = new List<Decal>();
        internal readonly Dictionary<Tuple<object, string>, AppearanceSetting> Appearances = new Dictionary<Tuple<object, string>, AppearanceSetting>();
        internal readonly Dictionary<string, double[]> NamedViews = new Dictionary<string, double[]>();
        internal readonly List<string> Storages = new List<string>();
        internal readonly List<Parameter> Parameters = new List<Parameter>();
        internal List<Light> Lights = new List<Light>
        {
            new Light(0, "Ambient", "Ambient") { Values = { [0] = 1, [1] = 0.25, [2] = 1, [3] = 1, [4] = 1 } },
            new Light(1, "Directional1", "Directional1") { Values = { [0] = 4, [1] = 0.7, [2] = 1, [3] = 1, [4] = 1, [10] = -1, [16] = 0.3 } }
        };
        internal DesignTable DesignTable;
        internal ModelView ActiveModelView;
        LayerMgr _layers;
        int _materialIds;

        public object ActiveView => ActiveModelView ?? (ActiveModelView = new ModelView(this));
        public object GetFirstModelView() => ActiveView;
        public LayerMgr GetLayerManager() => _layers ?? (_layers = new LayerMgr());

        public double[] MaterialPropertyValues { get; set; }

        internal double LengthUnitFactor() => UserUnit.Factor(LengthUnit);

        /// <summary>Copies the selection (a drawing's selected sheets) to the clipboard.</summary>
        public void EditCopy() => (this as DrawingDoc)?.CopySelection();

        /// <summary>A note at the origin; in a drawing it belongs to the active view.</summary>
        public object InsertNote(string text)
        {
            var note = new Note(this, text, "DetailItem" + (Notes.Count + 1));
            Notes.Add(note);
            if (this is DrawingDoc drawing) drawing.ActiveDrawingView.Annotations.Add(note.GetAnnotation());
            Changed();
            return note;
        }

        /// <summary>
        /// Here any selected sketch segment, including an arc or circle, is measured between its
        /// start and end points, as are two selected sketch points. SolidWorks also gives radius or
        /// diameter dimensions for selected arcs and circles, and dimensions model edges.
        /// </summary>
        public object AddDimension2(double x, double y, double z) => AddDimension(x, y, z, p => Math.Sqrt(p.Select(d => d * d).Sum()));
        public object AddHorizontalDimension2(double x, double y, double z) => AddDimension(x, y, z, p => Math.Abs(p[0]));
        public object AddVerticalDimension2(double x, double y, double z) => AddDimension(x, y, z, p => Math.Abs(p[1]));

        /// <summary>A dimension between the selected sketch line's end points (or two selected sketch points), measured from their difference,
        /// owned by their sketch and placed at x, y, z; null when nothing to measure is selected.</summary>
        DisplayDimension AddDimension(double x, double y, double z, Func<double[], double> measure)
        {
            var selected = SelectionManager.Selected(-1).ToList();
            var points = selected.OfType<SketchSegment>().Select(s => new[] { s.Start, s.End }).FirstOrDefault() ?? selected.OfType<SketchPoint>().Take(2).ToArray();
            if (points.Length != 2) return null;
            var sketch = points[0].Sketch;
            var dimension = new DisplayDimension(new Dimension(this, "D" + (sketch.DisplayDimensions.Count + 1), sketch.Name,
                measure(new[] { points[1].X - points[0].X, points[1].Y - points[0].Y, points[1].Z - points[0].Z }), false));
            dimension.GetAnnotation().SetPosition2(x, y, z);
            sketch.DisplayDimensions.Add(dimension);
            AddedDimensions.Add(dimension);
            Changed();
            return dimension;
        }

        /// <summary>Shows a view saved with NameView (or a standard one such as "*Front") in the active window.</summary>
        public void ShowNamedView2(string name, int viewId)
        {
            var view = (ModelView)ActiveView;
            view.Orientation = name != "" ? name : ((swconst.swStandardViews_e)viewId).ToString();
            if (NamedViews.TryGetValue(name, out var v)) { view.RotationX = v[0]; view.RotationY = v[1]; view.TranslationX = v[2]; view.TranslationY = v[3]; view.Scale = v[4]; }
            else { view.RotationX = view.RotationY = view.TranslationX = view.TranslationY = 0; view.Scale = 1; }
        }

        public void NameView(string name)
        {
            var view = (ModelView)ActiveView;
            NamedViews[name] = new[] { view.RotationX, view.RotationY, view.TranslationX, view.TranslationY, view.Scale };
        }

        public object GetDesignTable() => DesignTable;

        /// <summary>Closes the design table if it is being edited.</summary>
        public void CloseFamilyTable() => DesignTable?.Detach();

        Light LightById(int id) => Lights.FirstOrDefault(l => l.Id == id);
        public object get_LightSourcePropertyValues(int id) => LightById(id)?.Values.Clone();
        public string GetLightSourceName(int id) => LightById(id)?.Name;
        public string get_LightSourceUserName(int ID) => LightById(ID)?.UserName;
        public object GetLightSourceExtProperty(int id, int propertyId) => propertyId >= 0 && propertyId < 19 ? (object)LightById(id)?.Values[propertyId] : null;

        int _tessellationQuality = 1;
        public int GetTessellationQuality() => _tessellationQuality;
        public void SetTessellationQuality(int quality) => _tessellationQuality = quality;
        public bool IsTessellationValid() => !NeedsRebuild;

        /// <summary>Opens (or creates) a named third-party stream of the document.</summary>
        public object IGet3rdPartyStorage(string name, bool isStoring)
        {
            if (isStoring && !Storages.Contains(name)) Storages.Add(name);
            // Each call returns a new, empty MemoryStream, so anything written through it is
            // neither kept nor read back, and only the name is remembered. SolidWorks keeps a
            // third-party stream's contents in the document and returns them on a later read.
            return Storages.Contains(name) ? new MemoryStream() : null;
        }

        internal int NextMaterialId() => ++_materialIds;

        /// <summary>The folder "Lights, Cameras and Scene" of the feature tree, holding a feature per light.</summary>
        internal Feature EnvFolder()
        {
            var folder = new Feature(this, "Lights, Cameras and Scene", "EnvFolder");
            foreach (var light in Lights)
                folder.Subs.Add(new LightFeature(this, light) { Owner = folder });
            return folder;
        }

        /// <summary>Sheets, drawing views and the design table, for SelectByID2.</summary>
        partial void FindObject(string name, string type, ref object found)
        {
            if (type == "DESIGNTABLE" && name == "Design Table") found = DesignTable;
            else if (this is DrawingDoc drawing && type == "SHEET") found = drawing[name];
            else if (type == "DIMENSION") found = AllFeatures().SelectMany(f => f.DisplayDimensions).Cast<DisplayDimension>().FirstOrDefault(d => d.GetNameForSelection() == name);
            else if (this is DrawingDoc d && type == "DRAWINGVIEW") found = d.Sheets.SelectMany(s => s.Views).FirstOrDefault(v => v.Name == name);
        }

        partial void DeleteObject(object item, ref bool done)
        {
            if (item == DesignTable && item != null) { DesignTable = null; done = true; }
            else if (item is View view) done = view.Sheet.Views.Remove(view);
        }

        /// <summary>The display states a DisplayStateSetting or material option names: this (active), all, or the given names.</summary>
        internal string[] DisplayStates(int option, object names)
        {
            if (option == (int)swconst.swDisplayStateOpts_e.swSpecifyDisplayState) return names as string[] ?? new string[0];
            if (option == (int)swconst.swDisplayStateOpts_e.swAllDisplayState) return Configurations.SelectMany(c => c.DisplayStates).Distinct().ToArray();
            return new[] { Active.ActiveDisplayState };
        }
    }

    public partial class ModelDocExtension
    {
        public bool HasMaterialPropertyValues() => Doc.MaterialPropertyValues != null;
        /// <summary>
        /// The body is empty, so the flag is ignored. In SolidWorks this call sets whether render
        /// materials are updated in the scene graph.
        /// </summary>
        public void UpdateRenderMaterialsInSceneGraph(bool update) { }
        public void Refresh3DViews() => ((ModelView)Doc.ActiveView).GraphicsRedraw(null);

        public object GetModelViews() => new[] { Doc.ActiveView };

        public Camera InsertCamera()
        {
            var view = (ModelView)Doc.ActiveView;
            var camera = new Camera(Doc, "Camera" + (Doc.Cameras.Count + 1)) { ID = Doc.Cameras.Count, Yaw = view.RotationY, Pitch = view.RotationX };
            Doc.Cameras.Add(camera);
            Doc.Changed();
            return camera;
        }

        public int GetCameraCount() => Doc.Cameras.Count;
        public Camera GetCameraById(int id) => Doc.Cameras.FirstOrDefault(c => c.ID == id);

        /// <summary>The camera of the active window, or one made from its orientation.</summary>
        public Camera GetCameraDefinition()
        {
            var view = (ModelView)Doc.ActiveView;
            return view.Camera ?? new Camera(Doc, "Current view") { ID = -1, Yaw = view.RotationY, Pitch = view.RotationX, FieldOfViewDepth = 1 / view.Scale };
        }

        /// <summary>
        /// Ignores alignType and the selection. Every dimension made through AddDimension2 and its
        /// siblings keeps its x and z and gets y = i * spacing (0, spacing, 2 * spacing, and so on)
        /// in the order the dimensions were added. If none were added, it returns false. SolidWorks
        /// aligns the selected dimensions in the way the type asks.
        /// </summary>
        public bool AlignDimensions(int alignType, double spacing)
        {
            var dims = Doc.AddedDimensions.Select(d => d.GetAnnotation()).ToList();
            for (int i = 0; i < dims.Count; i++)
            {
                var p = (double[])dims[i].GetPosition();
                dims[i].SetPosition2(p[0], i * spacing, p[2]);
            }
            return dims.Count > 0;
        }

        /// <summary>A general table of rows x columns; in a drawing it goes on the current sheet.</summary>
        public TableAnnotation InsertGeneralTableAnnotation(bool useAnchor, double x, double y, int anchorType, string template, int rows, int columns)
        {
            // The useAnchor, anchorType and template arguments are ignored, so no template file is
            // read and the table is simply placed at x, y. SolidWorks builds the table from the
            // given template and can attach it to the sheet's anchor.
            if (rows < 1 || columns < 1) return null;
            var table = new TableAnnotation(Doc, (int)swconst.swTableAnnotationType_e.swTableAnnotation_General, rows, columns, "General Table" + (++_tables));
            table.GetAnnotation().SetPosition2(x, y, 0);
            if (Doc is DrawingDoc drawing) drawing.CurrentSheet.Tables.Add(table);
            Doc.Changed();
            return table;
        }
        int _tables;

        public AppearanceSetting GetAppearanceSetting() => new AppearanceSetting();
        public DisplayStateSetting GetDisplayStateSetting(int option) => new DisplayStateSetting { Option = option };

        /// <summary>The appearance of each entity of the setting in its (first) display state; Color -1 where none is set.</summary>
        public AppearanceSetting[] get_DisplayStateSpecMaterialPropertyValues(DisplayStateSetting setting)
        {
            var state = Doc.DisplayStates(setting.Option, setting.Names).FirstOrDefault();
            return ((setting.Entities as object[]) ?? new object[0])
                .Select(e => Doc.Appearances.TryGetValue(Tuple.Create(e, state), out var a) ? a.Copy() : new AppearanceSetting()).ToArray();
        }

        public void set_DisplayStateSpecMaterialPropertyValues(DisplayStateSetting setting, object values)
        {
            var list = (AppearanceSetting[])values;
            var entities = (setting.Entities as object[]) ?? new object[0];
            for (int i = 0; i < entities.Length; i++)
                foreach (var state in Doc.DisplayStates(setting.Option, setting.Names))
                {
                    var key = Tuple.Create(entities[i], state);
                    if (setting.RemoveAppearance) Doc.Appearances.Remove(key);
                    else Doc.Appearances[key] = list[Math.Min(i, list.Length - 1)].Copy();
                }
            Doc.Changed();
        }

        /// <summary>An appearance read from a .p2m file (only its name is kept); null when the file is missing.</summary>
        public RenderMaterial CreateRenderMaterial(string path) => File.Exists(path) ? new RenderMaterial { FileName = path } : null;

        public bool AddDisplayStateSpecificRenderMaterial(RenderMaterial material, int option, object names, out int id1, out int id2)
        {
            if (!Doc.RenderMaterials.Contains(material) && !(material is Decal))
            {
                material.Id1 = Doc.NextMaterialId();
                material.Id2 = material.Id1;
                Doc.RenderMaterials.Add(material);
            }
            material.DisplayStates = Doc.DisplayStates(option, names).ToList();
            id1 = material.Id1;
            id2 = material.Id2;
            Doc.Changed();
            return true;
        }

        /// <summary>Removes the materials with the given ids (one id or an array of them).</summary>
        public bool DeleteDisplayStateSpecificRenderMaterial(object ids1, object ids2)
        {
            var ids = ids1 as int[] ?? new[] { Convert.ToInt32(ids1) };
            int removed = Doc.RenderMaterials.RemoveAll(m => ids.Contains(m.Id1));
            Doc.Changed();
            return removed == ids.Length;
        }

        public object GetRenderMaterials2(int option, object names)
        {
            var states = Doc.DisplayStates(option, names);
            return Doc.RenderMaterials.Where(m => m.DisplayStates.Intersect(states).Any()).Cast<object>().ToArray();
        }

        public Decal CreateDecal() => new Decal();

        public bool AddDecal(Decal decal, out int id)
        {
            id = Doc.Decals.Count == 0 ? 0 : Doc.Decals.Max(d => d.DecalID) + 1;
            if (Doc.Decals.Contains(decal)) return false;
            decal.DecalID = id;
            decal.Id1 = decal.Id2 = Doc.NextMaterialId();
            Doc.Decals.Add(decal);
            Doc.Changed();
            return true;
        }

        public object GetDecals() => Doc.Decals.Cast<object>().ToArray();
        public Decal GetDecal(int id, string configuration) => Doc.Decals.FirstOrDefault(d => d.DecalID == id);

        public bool DeleteDecal(int id, bool reassignIds)
        {
            if (Doc.Decals.RemoveAll(d => d.DecalID == id) == 0) return false;
            if (reassignIds) for (int i = 0; i < Doc.Decals.Count; i++) Doc.Decals[i].DecalID = i;
            Doc.Changed();
            return true;
        }

        public bool DeleteAllDecals()
        {
            Doc.Decals.Clear();
            Doc.Changed();
            return true;
        }
    }
}
