/*
 * Drives the SW_API model layer against XML documents: configurations, custom properties, the
 * feature tree, creating features and sketches, geometry and transforms, parts, assemblies and
 * sheet-metal flattening. Open writes the XML into a new folder and opens it as an assembly when
 * the file name ends with "ASM", and as a part otherwise. Passing sw reuses one application
 * wrapper, so preferences or visibility set on it apply to the opened document. Several tests
 * save, close and reopen through SWInstance to check what a document keeps on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.swconst;
using SW_API;
using SystemEx;
using Xunit;
using Interop = SolidWorks.Interop.sldworks;

namespace Tests
{
    public class SwApiModelTests
    {
        /// <summary>
        /// A 0.1 × 0.05 × 0.02 box body tied to feature id 1, with one top face at z 0.02; callers
        /// splice it into a Document element.
        /// </summary>
        const string Block = "<Body name=\"Block\" box=\"0 0 0 0.1 0.05 0.02\" features=\"1\"><Face feature=\"1\" box=\"0 0 0.02 0.1 0.05 0.02\" normal=\"0 0 1\"/></Body>";
        /// <summary>
        /// A base flange of thickness 0.002 with a flat pattern whose Flatten-Bends sub-feature is
        /// also a child of feature 1. Both are suppressed in the Default configuration, so the part
        /// starts folded.
        /// </summary>
        const string SheetMetal = "<Document type=\"Part\"><Feature name=\"Base-Flange1\" type=\"SMBaseFlange\" id=\"1\" thickness=\"0.002\"/>"
            + "<Feature name=\"Flat-Pattern1\" type=\"FlatPattern\" id=\"2\" parents=\"1\" suppressed=\"Default\">"
            + "<Feature name=\"Flatten-Bends1\" type=\"UiBend\" id=\"3\" parents=\"1\" suppressed=\"Default\"/></Feature>"
            + "<Body name=\"Plate\" sheetMetal=\"true\" box=\"0 0 0 0.2 0.1 0.002\" features=\"1\"/></Document>";

        static ModelDocument Open(string xml, string name = "a.SLDPRT", SldWorks sw = null)
        {
            var path = Docs.Write(Docs.Folder(), name, xml);
            sw = sw ?? new SldWorks(new Interop.SldWorks());
            // EndsWith is case-sensitive here, so "b.SLDASM" opens as an assembly and a lower-case
            // extension would open as a part.
            return sw.OpenDoc(path, "", (int)(name.EndsWith("ASM") ? swDocumentTypes_e.swDocASSEMBLY : swDocumentTypes_e.swDocPART));
        }

        [Fact]
        public void Configurations()
        {
            // Configuration A is active and carries its own value for D1@Sketch1.
            var doc = Open("<Document type=\"Part\" activeConfiguration=\"A\"><Configuration name=\"A\"><Parameter name=\"D1@Sketch1\" value=\"10\"/></Configuration><Configuration name=\"B\"/></Document>");
            Assert.Equal(new[] { "A", "B" }, doc.GetConfigurationNames());
            Assert.Equal("A", doc.ActiveConfigurationName());
            Assert.True(doc.ShowConfiguration("B"));
            Assert.Equal("B", doc.GetActiveConfiguration().Name);

            // AddConfiguration makes the new configuration "C" active.
            Assert.Equal("C", doc.AddConfiguration("C", "A").Name);
            Assert.Equal("C", doc.ActiveConfigurationName());
            var derived = doc.AddDerivedConfiguration("D", "", "", 0, "C", "derived");
            // A, B, C and the derived D give the count of 4.
            Assert.Equal(4, doc.GetConfigurationCount());
            Assert.True(doc.DeleteConfiguration("C"));
            Assert.False(doc.ContainsConfiguration("C"));

            doc.SetConfigurationParameters("A", new[] { "D1@Sketch1" }, new[] { "12" });
            doc.ConfigurationManager.GetConfigurationParameters("A", out var keys, out var values);
            // keys and values come back as parallel arrays, so the value is found at the index of
            // its key.
            Assert.Equal("12", values[System.Array.IndexOf(keys, "D1@Sketch1")]);

            // && skips ApplyDisplayState if CreateDisplayState fails.
            Assert.True(derived.CreateDisplayState("Shaded") && derived.ApplyDisplayState("Shaded"));
            Assert.Contains("Shaded", derived.GetDisplayStateNames());
            Assert.Null(derived.GetRootComponent());
            // A part configuration has no root component, while an assembly configuration has one.
            Assert.NotNull(Open("<Document type=\"Assembly\"/>", "b.SLDASM").GetActiveConfiguration().GetRootComponent());
        }

        /// <summary>
        /// Each lookup of something missing either returns false or null, or throws, depending on
        /// the call.
        /// </summary>
        [Fact]
        public void MissingConfigurationFeatureOrProperty()
        {
            var doc = Open("<Document type=\"Part\"/>");
            Assert.False(doc.ShowConfiguration("X"));
            Assert.False(doc.DeleteConfiguration("X"));
            Assert.False(doc.ContainsConfiguration("X"));
            // A part with no Configuration elements still reports "Default" as active. Creating a
            // derived configuration named "Default" under it throws and leaves the active name
            // unchanged.
            Assert.Throws<SWAPIException>(() => doc.AddDerivedConfiguration("Default", "", "", 0, "Default", ""));
            Assert.Equal("Default", doc.ActiveConfigurationName());
            Assert.Null(doc.FeatureByName("Nothing"));
            // GetValue throws KeyNotFoundException for an unknown property, while FeatureByName
            // returns null.
            Assert.Throws<KeyNotFoundException>(() => doc.GetCustomPropertyManager("Default").GetValue("Nothing"));
            Assert.Empty(doc.GetActiveConfiguration().GetAllCustomProperties());
            Assert.Empty(((PartDocument)doc).GetFeatureBodyIndices(doc.Origin));
            Assert.Empty(doc.FrontPlane.AsEntity().GetFaces(doc.SWInstance));
        }

        [Fact]
        public void CustomProperties()
        {
            // Author is a document-level property because it sits outside any Configuration
            // element.
            var doc = Open("<Document type=\"Part\"><CustomProperty name=\"Author\" value=\"Ana\"/><Configuration name=\"Default\"/></Document>");
            var props = doc.GetCustomPropertyManager("Default");
            props.AddOrUpdate("Weight", 2.5);
            props.AddOrUpdate("Weight", 3.5);
            // A second AddOrUpdate replaces the value, and numbers are stored as text such as
            // "3.5".
            Assert.Equal("3.5", props.GetValue("Weight"));
            props.AddOrUpdate("Checked", true);
            // A bool true is stored as "Yes".
            Assert.Equal("Yes", props.GetValue("Checked"));
            doc.AddCustomProperty("Project", CustomInfoType.Text, "P1", CustomPropertyAddOption.OnlyIfNew);
            // The manager for "" is the document-level one, so it lists Author and Project but not
            // Weight.
            Assert.Equal(new[] { "Author", "Project" }, doc.GetCustomPropertyManager("").GetNames());

            var config = doc.GetActiveConfiguration();
            config.addMassToCustomPropertiesIfNecessary();
            config.addMaterialToCustomPropertiesIfNecessary();
            // The mass and material links are quoted expressions built from the configuration name
            // and the file name; "Masa" is the property name as the code uses it.
            Assert.Equal("\"SW-Mass@@Default@a.SLDPRT\"", props.GetValue("Masa"));
            Assert.Equal("\"SW-Material@@Default@a.SLDPRT\"", props.GetValue("Material"));
            // GetAllCustomProperties lists the configuration's keys in the order they were added.
            Assert.Equal(new[] { "Weight", "Checked", "Masa", "Material" }, config.GetAllCustomProperties().Keys);
        }

        [Fact]
        public void FeatureTree()
        {
            var doc = Open("<Document type=\"Part\"><Configuration name=\"Default\"/><Configuration name=\"Other\"/>"
                + "<Feature name=\"Front Plane\" type=\"RefPlane\" id=\"5\" origin=\"0 0 0\" xAxis=\"1 0 0\" yAxis=\"0 1 0\"/>"
                + "<Feature name=\"Top Plane\" type=\"RefPlane\" id=\"6\" origin=\"0 0 0\" xAxis=\"1 0 0\" yAxis=\"0 0 -1\"/>"
                + "<Feature name=\"Right Plane\" type=\"RefPlane\" id=\"7\" origin=\"0 0 0\" xAxis=\"0 0 -1\" yAxis=\"0 1 0\"/>"
                + "<Feature name=\"Origin\" type=\"OriginProfileFeature\" id=\"8\"/>"
                + "<Feature name=\"Boss-Extrude1\" type=\"Extrusion\" id=\"1\"><Feature name=\"Sketch1\" type=\"ProfileFeature\" id=\"4\" plane=\"5\"/></Feature><Feature name=\"Fillet1\" type=\"Fillet\" id=\"2\" parents=\"1\"/>"
                + "<Feature name=\"Chamfer1\" type=\"Chamfer\" id=\"3\" parents=\"1\" suppressed=\"Default\"/>"
                + Block + "<Equation>\"D1@Chamfer1\" = 2</Equation><Equation>\"D1@Fillet1\" = 1</Equation></Document>");
            // FirstFeature and GetNext walk the top level only, so Sketch1, nested under
            // Boss-Extrude1, is not in the list.
            var names = new List<string>();
            for (var f = doc.FirstFeature(); f != null; f = f.GetNext())
                names.Add(f.Name);
            Assert.Equal(new[] { "Front Plane", "Top Plane", "Right Plane", "Origin", "Boss-Extrude1", "Fillet1", "Chamfer1" }, names);
            // The counts match the seven top-level features and those seven plus the nested
            // Sketch1.
            Assert.Equal((7, 8), (doc.FeatureManager.GetFeatures(true).Count, doc.FeatureManager.GetFeatures(false).Count));
            Assert.Equal("Origin", doc.Origin.Name);
            // Top Plane's axes (1,0,0) × (0,0,-1) give (0,1,0). Abs accepts either sign of the
            // normal, and the Front Plane check works the same way on Z.
            Assert.Equal(1, System.Math.Abs(doc.TopPlane.Normal.Y), 9);
            Assert.Equal(1, System.Math.Abs(doc.GetSystemRefPlane(RefPlane.SystemPlaneType.Front).Normal.Z), 9);
            Assert.Equal(RefPlane.RightPlaneNormal, doc.RightPlane.Normal);

            var fillet = doc.FeatureByName("Fillet1");
            Assert.IsType<Extrude>(doc.FeatureByName("Boss-Extrude1"));
            Assert.Equal("Boss-Extrude1", fillet.FirstParent.Name);
            // Fillet1 and Chamfer1 both name feature 1 as parent, which gives the two children.
            Assert.Equal(2, doc.FeatureByName("Boss-Extrude1").GetChildren().Count);
            // The features are compared by ID through FeatureByIDComparer, not by reference.
            Assert.Contains(fillet, doc.FeatureManager.GetAllFeatures(), new FeatureByIDComparer());

            Assert.True(fillet.SetSuppression(true, ConfigurationOptions.AllConfigurations));
            Assert.True(fillet.IsSuppressed());
            doc.UnsuppressFeatures(new[] { fillet });
            Assert.False(fillet.IsSuppressed());
            // Deleting the suppressed Chamfer1 also drops its equation from the saved file, while
            // Fillet1's equation stays.
            doc.DeleteAllSuppressedFeatures(null);
            Assert.Null(doc.FeatureByName("Chamfer1"));
            doc.Save();
            var saved = File.ReadAllText(doc.PathName);
            Assert.True(!saved.Contains("D1@Chamfer1") && saved.Contains("D1@Fillet1"));
        }
    
        /// <summary>
        /// Draws a closed rectangle as four lines at z 0 from corner (x0, y0) to (x1, y1), each
        /// line starting where the previous one ends.
        /// </summary>
        static void Rectangle(SketchManager sm, double x0, double y0, double x1, double y1)
        {
            sm.CreateLine(x0, y0, 0, x1, y0, 0);
            sm.CreateLine(x1, y0, 0, x1, y1, 0);
            sm.CreateLine(x1, y1, 0, x0, y1, 0);
            sm.CreateLine(x0, y1, 0, x0, y0, 0);
        }

        [Fact]
        public void FeatureCreation()
        {
            var doc = (PartDocument)Open("<Document type=\"Part\"/>");
            var fm = doc.FeatureManager;
            // Three points at z 0.01 define a plane parallel to the XY plane, so its normal is ±Z.
            var plane = fm.InsertCoincidentRefPlane(new Vector3(0, 0, 0.01), new Vector3(1, 0, 0.01), new Vector3(0, 1, 0.01));
            Assert.Equal(1, System.Math.Abs(plane.Normal.Z), 9);

            var sketch = doc.SketchManager.Create2DSketch(doc.FrontPlane);
            Rectangle(doc.SketchManager, 0, 0, 0.1, 0.05);
            doc.SketchManager.Close2DSketch();
            Assert.IsType<Extrude>(fm.CreateBlindExtrusion(sketch, null, new Vector3(0, 0, 0.02)));
            // The 0.1 × 0.05 rectangle extruded 0.02 along +Z gives a BodyBox of min x, y, z
            // followed by max x, y, z.
            Assert.Equal(new[] { 0, 0, 0, 0.1, 0.05, 0.02 }, doc.GetAllSolidBodies().Single().BodyBox);

            doc.SketchManager.Create3DSketch();
            // The line in the 3D sketch gives the cut direction passed to CreateBlindCut below.
            var direction = doc.SketchManager.CreateLine(new Vector3(0, 0, 0), new Vector3(0, 0, 1), false);
            doc.SketchManager.Close3DSketch();
            var cut = doc.SketchManager.Create2DSketch(doc.FrontPlane);
            Rectangle(doc.SketchManager, 0.01, 0.01, 0.02, 0.02);
            doc.SketchManager.Close2DSketch();
            Assert.IsType<Cut>(fm.CreateBlindCut(cut, 0.005, false, direction));
            var thin = doc.SketchManager.Create2DSketch(doc.FrontPlane);
            doc.SketchManager.CreateLine(0.05, 0.01, 0, 0.05, 0.04, 0);
            doc.SketchManager.Close2DSketch();
            // A single open line is enough for a thin cut of thickness 0.001 and depth 0.005.
            Assert.IsType<CutThin>(fm.CreateThinCut(thin, 0.001, 0.005, false));

            var file = Path.Combine(Path.GetDirectoryName(doc.PathName), "Block", "Block.SLDPRT");
            // PreSplitBody feeds PostSplitBody, which writes the body to the given file; the same
            // SWInstance then opens that file.
            fm.PostSplitBody(fm.PreSplitBody(), false, null, new[] { file });
            Assert.Single(((PartDocument)doc.SWInstance.OpenDoc(file, "", (int)swDocumentTypes_e.swDocPART)).GetAllSolidBodies());

            var tilted = fm.InsertCoincidentRefPlane(new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(0.4, 0.5, 0));
            var back = doc.SketchManager.Create2DSketch(tilted);
            Rectangle(doc.SketchManager, 0, 0, 0.1, 0.05);
            doc.SketchManager.Close2DSketch();
            var n = tilted.Normal;
            fm.CreateBlindExtrusion(back, null, new Vector3(-3 * n.X, -3 * n.Y, -3 * n.Z));
            // Extruding along -3 times the tilted plane's normal is expected to put the new body's
            // minimum Y at -3 × n.Y.
            Assert.Equal(-3 * n.Y, doc.GetAllSolidBodies().Last().BodyBox[1], 9);
        }

        [Fact]
        public void Sketches()
        {
            var doc = Open("<Document type=\"Part\"/>");
            var sm = doc.SketchManager;
            var sketch = sm.Create2DSketch(doc.TopPlane);
            Assert.Equal("Top Plane", sketch.SketchPlane.Name);
            // On the Top plane the line keeps its Z: its length is √(0.03² + 0.04²) = 0.05, and
            // its end Z is 0.04.
            var line = sm.CreateLine(new Vector3(0, 0, 0), new Vector3(0.03, 0, 0.04), true);
            Assert.Equal(0.05, line.Length, 9);
            Assert.Equal(0.04, line.EndGlobalPoint.Z, 9);
            var circle = sm.CreateCircleByRadius(new Vector3(0.1, 0, 0), 0.01);
            // A circle of radius 0.01 has length 2π × 0.01 = 0.02π.
            Assert.Equal(0.02 * System.Math.PI, circle.Length, 9);
            // The arc around the origin from (0.02,0,0) to (0,0,0.02) is a quarter of a
            // radius-0.02 circle: 2π × 0.02 / 4 = 0.01π.
            var arc = sm.CreateArc(new Vector3(0, 0, 0), new Vector3(0.02, 0, 0), new Vector3(0, 0, 0.02), -1);
            Assert.Equal(0.01 * System.Math.PI, arc.Length, 9);
            Assert.True(sm.CreateCenterLine(new Vector3(0, 0, 0), new Vector3(0, 0, 1)).ConstructionGeometry);
            var point = sm.CreatePoint(0.01, 0, 0.02);
            Assert.Equal(0.02, point.PointToGlobal.Z, 9);
            sm.Close2DSketch();

            Assert.Equal(swSketchCheckFeatureStatus_e.swSketchCheckFeature_OpenContours,
                sketch.CheckFeatureUse(swSketchCheckFeatureProfileUsage_e.swSketchCheckFeature_BASEEXTRUDE, out int open, out int closed));
            // The circle is the one closed contour; the test expects 2 open contours and reports
            // the status OpenContours.
            Assert.Equal((2, 1), (open, closed));
            Assert.Equal(sketch, sketch.GetSketchContour(circle).Sketch);
            // The first element of a segment's GetID is the ID of its sketch.
            Assert.Equal(sketch.ID, line.GetID()[0]);
            Assert.NotEqual(line.UniqueId, arc.UniqueId);

            var sketch3D = sm.Create3DSketch();
            // A 3D sketch has no sketch plane.
            Assert.True(sketch3D.Is3D && sketch3D.SketchPlane == null);
            sm.CreateLine(new Vector3(0, 0, 0), new Vector3(0, 1, 1), false);
            sm.Close3DSketch();
            string path = doc.PathName;
            doc.Save();
            doc.Close();
            var again = doc.SWInstance.OpenDoc(path, "", (int)swDocumentTypes_e.swDocPART);
            // After a save, close and reopen, the 3D sketch is found by its name with type
            // "3DProfileFeature".
            Assert.Equal("3DProfileFeature", again.FeatureByName(sketch3D.Name).TypeName);
        }

        [Fact]
        public void SketchNotOnPlane()
        {
            var doc = Open("<Document type=\"Part\"/>");
            // Create2DSketch needs a plane, and extrusions or cuts from a 3D sketch throw.
            Assert.Throws<SWAPIException>(() => doc.SketchManager.Create2DSketch(null));
            var sketch = doc.SketchManager.Create3DSketch();
            doc.SketchManager.CreateCircleByRadius(new Vector3(0, 0, 0), 0.01);
            doc.SketchManager.Close3DSketch();
            Assert.Throws<SWAPIException>(() => doc.FeatureManager.CreateBlindExtrusion(sketch, null, new Vector3(0, 0, 1)));
            Assert.Throws<SWAPIException>(() => doc.FeatureManager.CreateBlindCut(sketch, 0.01, false));
        }

        [Fact]
        public void GeometryAndMath()
        {
            // Adds a bottom face with id 9 at z 0 facing -Z, and a Solid Bodies folder feature.
            var doc = (PartDocument)Open("<Document type=\"Part\"><Feature name=\"Solid Bodies\" type=\"SolidBodyFolder\" id=\"2\"/>"
                + "<Feature name=\"Boss-Extrude1\" type=\"Extrusion\" id=\"1\"/>"
                + Block.Replace("</Body>", "<Face id=\"9\" feature=\"1\" box=\"0 0 0 0.1 0.05 0\" normal=\"0 0 -1\"/></Body>") + "</Document>");
            var body = doc.GetAllSolidBodies().Single();
            var faces = body.GetFaces();
            var face = faces[0];
            // The top face is 0.1 × 0.05 = 0.005 in area; the next assert adds its dimensions 0.1,
            // 0.05, 0 and mapping width 0.1.
            Assert.Equal(0.005, face.GetArea(), 9);
            Assert.Equal(new[] { 0.1, 0.05, 0, 0.1 }, face.GetDimensions().Append(face.GetMappingWidth()));
            Assert.Equal("Boss-Extrude1", face.GetFeature().Name);
            Assert.Equal(body, face.GetBody());
            Assert.Equal(new[] { "Boss-Extrude1" }, body.GetFeatures().Select(f => f.Name));
            Assert.False(body.IsSheetMetal);
            Assert.Equal(body, doc.FeatureByName("Solid Bodies").GetBodyFolderSpecificFeature().GetBodies().Single());

            var reference = doc.GetPersistReference(face.AsEntity());
            // A persist reference resolves to the very same face object, which Assert.Same checks.
            Assert.Same(face.AsObject(), doc.GetObjectByPersistReference3(reference, out int error));
            Assert.False(doc.IsSamePersistentID(face.AsEntity(), faces[1].AsEntity()));
            var bottom = doc.GetPersistReference(faces[1].AsEntity());
            // Checking the entity type selects nothing.
            Assert.True(face.AsEntity().IsFace() && doc.SelectionManager.GetSelectedObjectCount(-1) == 0);
            Assert.True(body.Select(false, doc.SelectionManager.CreateSelectDataWithMark(2)));
            // Selecting with mark 2 is counted under that mark.
            Assert.Equal(1, doc.SelectionManager.GetSelectedObjectCount(2));

            var math = doc.SWInstance.MathUtility;
            // This transform maps (1,0,0) to (0.1, 1, 0): a rotation into +Y plus an X offset of
            // 0.1. The inverse maps it back to X 1.
            var turn = math.CreateTransform(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 0.1, 0, 0, 1, 0, 0, 0 });
            var moved = turn.MultiplyVector3(new Vector3(1, 0, 0));
            Assert.Equal((0.1, 1.0), (System.Math.Round(moved.X, 9), System.Math.Round(moved.Y, 9)));
            Assert.Equal(1, turn.Inverse().MultiplyVector3(moved).X, 9);
            Assert.Equal(1, math.CreatePoint(new Vector3(1, 0, 0)).MultiplyTransform(turn).Point.Y, 9);

            string path = doc.PathName;
            doc.Save();
            doc.Close();
            var again = doc.SWInstance.OpenDoc(path, "", (int)swDocumentTypes_e.swDocPART);
            // A reference taken before the save still resolves after reopening, to the face with
            // the bottom face's ID.
            Assert.Equal(faces[1].ID, ((Interop.Face2)again.GetObjectByPersistReference3(bottom, out error)).GetFaceId());
        }

        [Fact]
        public void Parts()
        {
            var sw = new SldWorks(new Interop.SldWorks());
            var doc = (PartDocument)Open(SheetMetal.Replace("</Document>", "<Body name=\"Hidden\" visible=\"false\" box=\"0 0 0 0.3 0.1 0.1\"/></Document>"), sw: sw);
            Assert.Equal(2, doc.GetAllSolidBodies().Count);
            Assert.Equal("Plate", doc.GetAllVisibleBodies().Single().Name);
            // The mapping size is the diagonal of the box around both bodies, 0.3 × 0.1 × 0.1, so
            // it is √0.11; the hidden body counts too.
            Assert.Equal(System.Math.Sqrt(0.3 * 0.3 + 0.1 * 0.1 + 0.1 * 0.1), doc.getMappingModelSize(), 9);

            doc.SetActiveConfigurationMaterial(Path.Combine(Path.GetDirectoryName(doc.PathName), "steel.sldmat"), "AISI 304");
            Assert.Contains("AISI 304", doc.MaterialIdName);
            // Setting a material from a file adds that file's folder to the material database
            // locations preference.
            Assert.Contains(Path.GetDirectoryName(doc.PathName), sw.GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swFileLocationsMaterialDatabases));

            var dxf = Path.Combine(Path.GetDirectoryName(doc.PathName), "out.DXF");
            Assert.Throws<SWAPIException>(() => doc.ExportSheetMetalToDxf(dxf, "Default", false, 0, out _));
            sw.Visible = true;
            // Export throws while the application is not visible and succeeds once Visible is true
            // on the same sw instance.
            Assert.True(doc.ExportSheetMetalToDxf(dxf, "Default", false, 0, out bool folder));
            Assert.False(folder);
            Assert.Contains("Flat-Pattern1", File.ReadAllText(dxf));
        }

        [Fact]
        public void Assemblies()
        {
            var folder = Docs.Folder();
            // sub.SLDASM holds one p-1, and top.SLDASM holds sub-1 plus a second p-1 moved by 1
            // along X.
            Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\"><Feature name=\"Boss-Extrude1\" type=\"Extrusion\" id=\"1\"/>" + Block + "</Document>");
            Docs.Write(folder, "sub.SLDASM", "<Document type=\"Assembly\"><Component name=\"p-1\" path=\"p.SLDPRT\"/></Document>");
            var sw = new SldWorks(new Interop.SldWorks());
            var asm = (AssemblyDocument)sw.OpenDoc(Docs.Write(folder, "top.SLDASM", "<Document type=\"Assembly\"><Component name=\"sub-1\" path=\"sub.SLDASM\"/>"
                + "<Component name=\"p-1\" path=\"p.SLDPRT\" transform=\"1 0 0 0 1 0 0 0 1 1 0 0 1 0 0 0\"/></Document>"), "", (int)swDocumentTypes_e.swDocASSEMBLY);
            // The count of 3 includes the p-1 nested inside sub-1.
            Assert.Equal(3, asm.GetAllComponents().Count);
            Assert.Equal(2, asm.GetUniqueComponent(false, false).Count);
            var sub = asm.GetComponentByName("sub-1");
            Assert.Equal("p.SLDPRT", Path.GetFileName(sub.GetChildren(true).Single().PathName));
            // The moved p-1 spans X 1 to 1.1, which sets the assembly box's max X of 1.1.
            Assert.Equal(new[] { 0, 0, 0, 1.1, 0.05, 0.02 }, asm.GetBox().Select(v => System.Math.Round(v, 9)));

            // bracket-1 is placed 1 along Z.
            var added = asm.AddComponents(new[] { "bracket-1" }, new[] { Path.Combine(folder, "p.SLDPRT") }, null, new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 0 }, null).Single();
            Assert.NotNull(asm.GetComponentByName("bracket-1"));
            Assert.Equal("Boss-Extrude1", added.GetFeatures().Last().Name);
            Assert.Single(added.GetBodies());
            Assert.Single(added.PartDocument.GetAllSolidBodies());
            var pattern = asm.FeatureManager.CreateComponentLinearPattern(added, new Vector3(0, 0, 0.1), 3, Vector3.Zero);
            Assert.IsType<ComponentLinearPattern>(pattern);
            Assert.Equal(3, asm.GetFeatureScope(pattern).Count);
            // Three pattern instances spaced 0.1 apart from Z 1, each 0.02 thick, give a max Z of
            // 1.2 + 0.02 = 1.22.
            Assert.Equal(1.22, asm.GetBox()[5], 9);
            asm.FixComponent(added);
            asm.SuppressComponent(asm.GetComponentByName("p-1"));
            Assert.Equal(4, asm.GetComponentList(true, true).Count);
            // A suppressed component exposes no ModelDocument.
            Assert.Null(asm.GetComponentByName("p-1").ModelDocument);
            asm.Save();
            // The fixed state is saved as an attribute in the assembly file.
            Assert.Contains("fixed=\"true\"", File.ReadAllText(asm.PathName));
        }

        [Fact]
        public void SheetMetalFlatten()
        {
            var doc = Open(SheetMetal);
            var flatten = doc.GetFlattenOperation();
            var pattern = flatten.FlattenFeatures.Single();
            // The flat pattern starts suppressed in Default, so the part is folded.
            Assert.True(pattern.IsSuppressed());
            Assert.Equal(0.002, doc.FeatureByName("Base-Flange1").GetSheetMetalFeatureData().Thickness);
            doc.FeatureByName("Base-Flange1").Select(false);
            flatten.Flatten();
            Assert.NotNull(doc.FeatureByName("Base-Flange1"));
            // Flatten keeps the base flange and unsuppresses both the flat pattern and its
            // sub-feature.
            Assert.False(pattern.IsSuppressed() || pattern.GetFirstSubFeature().IsSuppressed());
            flatten.SelectFlatPatterns(0);
            Assert.Equal(1, doc.GetSelectedObjectCount(0));

            Assert.Equal(2, doc._modelDoc.SW_GetBendState()); // flattened
            doc._modelDoc.SW_SetBendState(3); // folded
            // Setting the bend state back to folded suppresses the flat pattern again.
            Assert.True(pattern.IsSuppressed());
        }
    }
}
