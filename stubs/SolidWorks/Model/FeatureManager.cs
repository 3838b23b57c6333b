// Stand-in for SolidWorks (a CAD system that can't run here): creates features from the selection, as SolidWorks does:
// reference planes, blind extrusions (a new body) and cuts (faces cut into the bodies they meet), component patterns,
// variable patterns, folders, and body splitting into part files.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public class FeatureManager
    {
        readonly ModelDoc2 _doc;
        readonly List<(string Dimension, int Row, double Value)> _overrides = new List<(string, int, double)>();

        internal FeatureManager(ModelDoc2 doc) { _doc = doc; }

        SelectionMgr Selection => _doc.SelectionManager;
        /// <summary>
        /// Setting this has no effect in this stub; in SolidWorks, false stops the FeatureManager
        /// design tree from updating until it is set back to true.
        /// </summary>
        public bool EnableFeatureTree { get; set; } = true;

        public object[] GetFeatures(bool TopLevelOnly) => (TopLevelOnly ? _doc.Tree : _doc.AllFeatures()).ToArray<object>();
        public object GetFlatPatternFolder() => _doc.AllFeatures().OfType<FlatPatternFolder>().FirstOrDefault();
        public object GetSheetMetalFolder() => _doc.AllFeatures().OfType<SheetMetalFolder>().FirstOrDefault();
        /// <summary>
        /// Type is ignored here: a name counts as used if any feature or body has it, whereas
        /// SolidWorks checks only the names of the entity type given.
        /// </summary>
        public bool IsNameUsed(int Type, string Name) => _doc.FeatureByName(Name) != null || _doc.Bodies.Any(b => b.Name == Name);

        T Add<T>(T feature) where T : Feature
        {
            Selection.Items.Clear();
            return _doc.AddFeature(feature);
        }

        /// <summary>A plane through three selected points, or offset from a selected plane or face by the first distance.</summary>
        public object InsertRefPlane(int FirstConstraint, double FirstConstraintDistance, int SecondConstraint, double SecondConstraintDistance, int ThirdConstraint, double ThirdConstraintDistance)
        {
            var selected = Selection.Items.OrderBy(i => i.Mark).Select(i => i.Item).ToList();
            var points = selected.OfType<SketchPoint>().Select(p => p.Sketch.ToModel(p.Coords)).ToList();
            string name = _doc.NextName("Plane");
            if (points.Count >= 3)
            {
                var x = Geometry.Sub(points[1], points[0]);
                var n = Geometry.Cross(x, Geometry.Sub(points[2], points[0]));
                if (Geometry.Norm(n) < 1e-12)
                    return null;
                return Add(new RefPlane(_doc, name, points[0], x, Geometry.Cross(Geometry.Unit(n), Geometry.Unit(x))));
            }
            if (selected.FirstOrDefault() is RefPlane plane)
                return Add(new RefPlane(_doc, name, Geometry.Add(plane.Origin, Geometry.Scale(plane.Normal, FirstConstraintDistance)), plane.XAxis, plane.YAxis) { Parents = { plane } });
            if (selected.FirstOrDefault() is Face2 face)
            {
                var x = new double[3];
                x[System.Array.FindIndex(face.Normal, v => v != 0) is int k ? (k + 1) % 3 : 0] = 1;
                var y = Geometry.Cross(face.Normal, x);
                return Add(new RefPlane(_doc, name, Geometry.Add(face.Corner(0, 0), Geometry.Scale(face.Normal, FirstConstraintDistance)), x, y));
            }
            return null;
        }

        /// <summary>Sweeps the selected sketch (or contour) along its normal, or along a selected line marked 16, by the depth.</summary>
        Feature Extrude(string name, string type, double depth, bool reverse, bool cut)
        {
            var profile = Selection.Items.FirstOrDefault(i => i.Mark != 16 && (i.Item is Sketch || i.Item is SketchContour)).Item;
            var sketch = profile as Sketch ?? (profile as SketchContour)?.Sketch;
            if (sketch == null)
                return null;
            var pts = (profile is SketchContour c ? c.Segments.SelectMany(s => s.Extremes()).Select(sketch.ToModel) : sketch.ModelPoints(true)).ToList();
            var line = Selection.Selected(16).OfType<SketchSegment>().FirstOrDefault();
            var dir = line != null ? Geometry.Unit(Geometry.Sub(line.Sketch.ToModel(line.End.Coords), line.Sketch.ToModel(line.Start.Coords))) : sketch.Normal;
            if (pts.Count == 0)
                return null;
            var box = Geometry.Bounds(pts.Concat(pts.Select(p => Geometry.Add(p, Geometry.Scale(dir, reverse ? -depth : depth)))));
            var feature = new Feature(_doc, _doc.NextName(name), type) { Parents = { sketch } };
            if (cut)
            {
                var hit = _doc.LiveBodies().Where(b => Enumerable.Range(0, 3).All(k => box[k] < b.Box[k + 3] && box[k + 3] > b.Box[k])).ToList();
                if (hit.Count == 0)
                    return null;
                foreach (var b in hit)
                {
                    b.Features.Add(feature);
                    b.AddFaces(Enumerable.Range(0, 6).Select(k => k < 3 ? System.Math.Max(box[k], b.Box[k]) : System.Math.Min(box[k], b.Box[k])).ToArray(), feature);
                }
            }
            else
                _doc.Bodies.Add(new Body2(_doc, feature.Name, box, feature));
            sketch.Siblings.Remove(sketch);
            sketch.Owner = feature;
            feature.Subs.Add(sketch);
            return Add(feature);
        }

        /// <summary>
        /// Only D1 and Dir are read: this stub always makes a blind extrusion in one direction as a
        /// new body, while SolidWorks honours the end conditions, the second direction, draft and
        /// Merge.
        /// </summary>
        public Feature FeatureExtrusion3(bool Sd, bool Flip, bool Dir, int T1, int T2, double D1, double D2, bool Dchk1, bool Dchk2, bool Ddir1, bool Ddir2,
            double Dang1, double Dang2, bool OffsetReverse1, bool OffsetReverse2, bool TranslateSurface1, bool TranslateSurface2, bool Merge,
            bool UseFeatScope, bool UseAutoSelect, int T0, double StartOffset, bool FlipStartOffset) =>
            Extrude("Boss-Extrude", "Extrusion", D1, Dir, false);

        /// <summary>
        /// As with the extrusion, only D1 and Dir are read, so every cut here is blind in one
        /// direction, unlike SolidWorks, which honours the end conditions and feature scope.
        /// </summary>
        public Feature FeatureCut3(bool Sd, bool Flip, bool Dir, int T1, int T2, double D1, double D2, bool Dchk1, bool Dchk2, bool Ddir1, bool Ddir2,
            double Dang1, double Dang2, bool OffsetReverse1, bool OffsetReverse2, bool TranslateSurface1, bool TranslateSurface2, bool NormalCut,
            bool UseFeatScope, bool UseAutoSelect, bool AssemblyFeatureScope, bool AutoSelectComponents, bool PropagateFeatureToParts,
            int T0, double StartOffset, bool FlipStartOffset) =>
            Extrude("Cut-Extrude", "Cut", D1, Dir, true);

        /// <summary>
        /// The thin-wall settings are ignored: this stub removes the whole box of the profile,
        /// whereas SolidWorks cuts only a wall of the given thickness along the profile.
        /// </summary>
        public Feature FeatureCutThin2(bool Sd, bool Flip, bool Dir, int T1, int T2, double D1, double D2, bool Dchk1, bool Dchk2, bool Ddir1, bool Ddir2,
            double Dang1, double Dang2, bool OffsetReverse1, bool OffsetReverse2, bool TranslateSurface1, bool TranslateSurface2,
            double L1, double L2, double EndThk, int ThinType, int RevThinDir, bool CapEnds, double CapThick, bool NormalCut,
            bool UseFeatScope, int T0, double StartOffset, bool FlipStartOffset) =>
            Extrude("Cut-Extrude-Thin", "CutThin", D1, Dir, true);

        /// <summary>Copies the components marked 1 along the lines marked 2 and 4.</summary>
        public Feature FeatureLinearPattern4(int Num1, double Spacing1, int Num2, double Spacing2, bool FlipDir1, bool FlipDir2, string DName1, string DName2,
            bool GeometryPattern, bool VaryInstance, bool HasOffset1, bool HasOffset2, bool CtrlByRefEnt1, bool CtrlByRefEnt2, bool SyncSubAssemblies,
            bool PatternSeedOnly1, bool PatternSeedOnly2, bool Dir2Only, int InstancesToSkip, double Dir2Spacing)
        {
            var seeds = Selection.Selected(1).OfType<Component2>().ToList();
            if (!(_doc is AssemblyDoc assembly) || seeds.Count == 0)
                return null;
            double[] Dir(int mark, bool flip) => Selection.Selected(mark).OfType<SketchSegment>().Select(l =>
                Geometry.Scale(Geometry.Unit(Geometry.Sub(l.Sketch.ToModel(l.End.Coords), l.Sketch.ToModel(l.Start.Coords))), flip ? -1 : 1)).FirstOrDefault() ?? new double[3];
            var d1 = Dir(2, FlipDir1);
            var d2 = Dir(4, FlipDir2);
            var created = new List<object>();
            foreach (var seed in seeds)
                for (int i = 0; i < System.Math.Max(Num1, 1); i++)
                    for (int j = 0; j < System.Math.Max(Num2, 1); j++)
                    {
                        if (i == 0 && j == 0)
                            continue;
                        var t = (double[])seed.Transform.Clone();
                        var move = Geometry.Add(Geometry.Scale(d1, i * Spacing1), Geometry.Scale(d2, j * Spacing2));
                        for (int k = 0; k < 3; k++)
                            t[9 + k] += move[k];
                        created.AddRange((object[])assembly.AddComponents3(new[] { seed.GetPathName() }, t, null));
                    }
            return Add(new Feature(_doc, _doc.NextName("LocalLPattern"), "LocalLPattern") { Definition = new LocalLinearPatternFeatureData(), Scope = seeds.Concat(created).ToArray<object>() });
        }

        /// <summary>A 3D sketch of the box around the (visible, unless hidden ones are included) solid bodies; one per part.</summary>
        public Feature InsertGlobalBoundingBox(int BoxType, bool IncludeHiddenBodies, bool IncludeSurfaces, out int Status)
        {
            // BoxType and IncludeSurfaces are ignored: this stub always draws the box along the
            // model axes around solid bodies, whereas SolidWorks can also fit the box best or to a
            // selected plane, and can include surfaces.
            var bodies = _doc.LiveBodies().Where(b => IncludeHiddenBodies || b.Visible).ToList();
            Status = bodies.Count == 0 || _doc.AllFeatures().Any(f => f.TypeName == "BoundingBoxProfileFeat") ? 1 : 0;
            if (Status != 0)
                return null;
            var box = Geometry.Union(bodies.Select(b => b.Box));
            var sketch = new Sketch(_doc, _doc.NextName("Bounding Box"), null) { TypeName = "BoundingBoxProfileFeat" };
            double[] C(int i) => new[] { box[(i & 1) * 3], box[1 + (i >> 1 & 1) * 3], box[2 + (i >> 2) * 3] };
            foreach (var (a, b) in new[] { (0, 1), (2, 3), (4, 5), (6, 7), (0, 2), (1, 3), (4, 6), (5, 7), (0, 4), (1, 5), (2, 6), (3, 7) })
                sketch.Add(new SketchLine(sketch, sketch.AddPoint(C(a)[0], C(a)[1], C(a)[2]), sketch.AddPoint(C(b)[0], C(b)[1], C(b)[2])));
            return Add(sketch);
        }

        public bool InsertVaryInstanceOverride(string DimName, int PatternType, int OverrideType, int Direction, int InstanceRowIndex, int InstanceColumnIndex, double OverrideValue)
        {
            _overrides.Add((DimName, InstanceRowIndex, OverrideValue));
            return true;
        }

        /// <summary>A variable pattern of the features marked 4, with the overrides given since the last pattern.</summary>
        public Feature FeatureAdvancedTableDrivenPattern()
        {
            var data = new DimPatternFeatureData { Doc = _doc };
            foreach (var o in _overrides)
            {
                if (!data.Dimensions.Contains(o.Dimension))
                    data.Dimensions.Add(o.Dimension);
                while (data.Instances.Count < o.Row)
                    data.AddInstanceAt(false, -1);
                data.SetInstanceDimensionValue(o.Row - 1, o.Dimension, o.Value);
            }
            _overrides.Clear();
            var feature = new Feature(_doc, _doc.NextName("VarPattern"), "DimPattern") { Definition = data };
            feature.Parents.AddRange(Selection.Selected(4).OfType<Feature>());
            return Add(feature);
        }

        /// <summary>A folder holding the selected features.</summary>
        public Feature InsertSubFolder()
        {
            var members = Selection.Selected(-1).OfType<Feature>().ToList();
            var folder = Add(new Feature(_doc, _doc.NextName("Folder"), "FtrFolder"));
            foreach (var f in members)
                _doc.Move(f, folder);
            return folder;
        }

        public bool MoveToFolder(string ToFolder, string FromFeature, bool IsFolder)
        {
            var to = _doc.FeatureByName(ToFolder);
            var from = _doc.FeatureByName(FromFeature);
            if (to == null || from == null || to == from)
                return false;
            _doc.Move(from, to);
            return true;
        }

        /// <summary>The solid bodies a split would save (without a cutting tool, all visible ones).</summary>
        public object PreSplitBody2() => _doc.LiveBodies().Where(b => b.Visible).ToArray<object>();

        /// <summary>Saves each body to the part file of the same index in the names and adds the split feature.</summary>
        public Feature PostSplitBody(object Bodies, bool ConsumeCutBodies, object Origins, object Names)
        {
            var bodies = ((object[])Bodies).Cast<Body2>().ToList();
            var files = (string[])Names;
            var feature = new Feature(_doc, _doc.NextName("Split"), "Split");
            for (int i = 0; i < bodies.Count; i++)
                if (files != null && i < files.Length && !string.IsNullOrEmpty(files[i]))
                    _doc.WriteBodyPart(bodies[i], files[i]);
            return Add(feature);
        }

        public object CreateSaveBodyFeature(object Bodies, object FileNames, string AssemblyName, bool Unused1, bool Unused2) =>
            PostSplitBody(Bodies, false, null, FileNames);
    }
}
