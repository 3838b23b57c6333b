/*
 * Drives the SW_API wrapper's drawing, appearance, scene, dimension and parameter calls against
 * documents that are written as small XML files. Each test makes a fresh folder through Docs,
 * writes part or drawing XML into it, opens it through a new SldWorks built over Interop.SldWorks,
 * and then checks the wrapper's results with xUnit asserts. The static helpers Open and Drawing
 * hold the shared setup: Drawing builds a one-sheet drawing whose only view, "Front", references
 * the given part path. The error tests record which misuses throw SWAPIException and which return
 * null or false.
 */
using System;
using System.IO;
using System.Linq;
using SolidWorks.Interop.swconst;
using SW_API;
using SystemEx;
using Xunit;
using Interop = SolidWorks.Interop.sldworks;

namespace Tests
{
    public class SwApiDrawingTests
    {
        /// <summary>
        /// A part with one extrusion whose id 1 links the body and its single face to that feature
        /// through the features and feature attributes; the face box sits at z 0.02, the top of the
        /// body box.
        /// </summary>
        const string Part = "<Document type=\"Part\"><Feature name=\"Boss-Extrude1\" type=\"Extrusion\" id=\"1\"/>" +
            "<Body name=\"Body1\" box=\"0 0 0 0.1 0.05 0.02\" features=\"1\"><Face feature=\"1\" box=\"0 0 0.02 0.1 0.05 0.02\" normal=\"0 0 1\"/></Body></Document>";
        /// <summary>
        /// Left without a closing tag so that callers can append more elements, such as parameters,
        /// before closing with "&lt;/Document&gt;". It declares millimetres as the length unit, two
        /// configurations, and D1 stored as 0.01, which the tests read back as 10 mm.
        /// </summary>
        const string Extruded = "<Document type=\"Part\" lengthUnit=\"swMM\"><Configuration name=\"Default\"/><Configuration name=\"Big\"/>" +
            "<Feature name=\"Boss-Extrude1\" type=\"Extrusion\" id=\"1\"/><Dimension feature=\"Boss-Extrude1\" name=\"D1\" value=\"0.01\"/>";

        /// <summary>
        /// Each call creates its own SldWorks wrapper. The enum is cast because OpenDoc takes the
        /// document type as an int.
        /// </summary>
        static ModelDocument Open(string path, swDocumentTypes_e type) => new SldWorks(new Interop.SldWorks()).OpenDoc(path, "", (int)type);

        /// <summary>
        /// The sheet's scale1 of 1 and scale2 of 2 give the Scale of 1 / 2 = 0.5 asserted in the
        /// first test; the view's model attribute is the part path passed in.
        /// </summary>
        static DrawingDocument Drawing(string folder, string part) => (DrawingDocument)Open(Docs.Write(folder, "d.SLDDRW",
            "<Document type=\"Drawing\"><Sheet name=\"Main\" scale1=\"1\" scale2=\"2\" current=\"true\">" +
            $"<View name=\"Front\" model=\"{part}\" orientation=\"*Front\" x=\"0.1\" y=\"0.1\"/></Sheet></Document>"), swDocumentTypes_e.swDocDRAWING);

        /// <summary>
        /// Runs one drawing through sheet scale, view display mode, model replacement, sheet copy
        /// and view renaming, a note, a general table, layers and a save.
        /// </summary>
        [Fact]
        public void DrawingSheetsViewsAndAnnotations()
        {
            var folder = Docs.Folder();
            // The two parts have identical content, so ReplaceModelInAllViews only changes the
            // referenced path and not the geometry.
            var part = Docs.Write(folder, "a.SLDPRT", Extruded + "</Document>");
            var other = Docs.Write(folder, "b.SLDPRT", Extruded + "</Document>");
            var drw = Drawing(folder, part);
            var sheet = drw.GetActiveSheet();
            Assert.Equal(("Main", 0.5), (sheet.Name, sheet.Scale));
            sheet.Scale = 2;
            // The new scale shows through a fresh lookup by name, so the setter changes the
            // document's sheet and not only this wrapper object.
            Assert.Equal(2, drw.GetSheetByName("Main").Scale);
            // Assert.Single checks that the sheet has exactly one view and returns it, so
            // SetDisplayMode runs on "Front".
            Assert.True(Assert.Single(sheet.Views).SetDisplayMode(ViewDisplayMode.HIDDEN));
            Assert.True(drw.ReplaceModelInAllViews(other));
            Assert.Equal(other, drw.GetViewByName("Front").ReferencedDocument);
            // Adds a second view, "Detail", to Main before the copy, so the copied sheet has two
            // views to rename.
            drw.createEmptyView("Detail", 0.2, 0.1, 50, 1);
            var copy = drw.CopySheet(sheet, "Copy");
            drw.RenameViews(copy, drw.GetSheetByName("Main", true));
            // The copy is the last sheet, and each of its views is expected to carry the original
            // view's name with "-Copy" appended, in the original order.
            Assert.Equal(new[] { "Front-Copy", "Detail-Copy" }, drw.GetSheets(true).Last().Views.Select(v => v.Name));

            var note = drw.InsertNote("A\nB", xPos: 0.05, yPos: 0.2);
            note.SetTextFormat(CharHeight: 0.01);
            Assert.Equal(2, note.LineCount);
            // Two lines at character height 0.01 give the expected height of 2 × 0.01 = 0.02,
            // compared to 9 decimal places.
            Assert.Equal(0.02, note.Height, 9);
            var table = drw.InsertGeneralTableAnnotation(true, TableAnchor.TopLeft, 0.01, 0.2, null, 2, 3);
            table.SetText(1, 2, "x");
            Assert.True(table.InsertRow(TableItemInsertPosition.First, 0));
            Assert.True(table.InsertColumn(TableItemInsertPosition.Last, 0, "Qty", InsertTableColumnWidthStyle.DefaultWidth));
            // Inserting a row at First shifts "x" from row 1 to row 2. The column added at Last
            // gets index 3, so the table started with columns 0 to 2.
            Assert.Equal(("x", "Qty"), (table.GetText(2, 2), table.GetText(0, 3)));
            // The ?? turns a null result into an empty sequence, so Assert.Single fails on the
            // count instead of on a null argument.
            Assert.Single(drw.InsertAnnotationAssemblyOnlyToAllViews() ?? Enumerable.Empty<Annotation>());
            drw.AddLayer("Dims", LineWeights.THICK);
            Assert.True(drw.Save());
            // Checks that the layer was saved by looking for its name attribute in the saved file
            // text.
            Assert.Contains("name=\"Dims\"", File.ReadAllText(drw.PathName));
        }

        /// <summary>
        /// Checks how the drawing calls fail: some throw SWAPIException, while unknown lookups
        /// return null and a bad table header returns false.
        /// </summary>
        [Fact]
        public void DrawingErrors()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "a.SLDPRT", Part);
            var drw = Drawing(folder, part);
            // InsertView is expected to throw both for a missing file and for the existing part.
            Assert.Throws<SWAPIException>(() => drw.InsertView(Path.Combine(folder, "missing.SLDPRT"), "V", "*Front", 0, 0, ViewDisplayMode.DEFAULT));
            Assert.Throws<SWAPIException>(() => drw.InsertView(part, "V", "*Front", 0, 0, ViewDisplayMode.DEFAULT));
            // A 3-row header on a 2-row table is refused by returning false, while a table with 0
            // rows (next line) throws instead.
            Assert.False(drw.InsertGeneralTableAnnotation(false, TableAnchor.TopLeft, 0, 0, null, 2, 2).SetHeader(TableHeaderPosition.Top, 3));
            Assert.Throws<SWAPIException>(() => drw.InsertGeneralTableAnnotation(false, TableAnchor.TopLeft, 0, 0, null, 0, 2));
            Assert.Null(drw.GetSheetByName("Other"));
            Assert.Null(drw.GetViewByName("Other"));
            // AddDimension is called with nothing selected and is expected to throw.
            Assert.Throws<SWAPIException>(() => drw.AddDimension(new Vector3(0, 0, 0)));
            drw.createEmptyView("Empty", 0.2, 0.1, 50, 1);
            // Once the sheet holds a view made by createEmptyView, ReplaceModelInAllViews is
            // expected to throw.
            Assert.Throws<SWAPIException>(() => drw.ReplaceModelInAllViews(part));
        }

        /// <summary>
        /// Reads a face texture set in the XML, then adds, recolors and removes a render material
        /// and a decal on the same face.
        /// </summary>
        [Fact]
        public void Appearance()
        {
            var folder = Docs.Folder();
            // An empty .p2m file is enough for CreateRenderMaterial, because only a missing path
            // makes it return null (see AppearanceErrors).
            var p2m = Docs.Write(folder, "red.p2m", "");
            // The Texture element is spliced in before the closing tag, placing material "wood" at
            // angle 0.5 on face 0 of Body1 in the Default configuration.
            var part = (PartDocument)Open(Docs.Write(folder, "a.SLDPRT", Part.Replace("</Document>",
                "<Texture body=\"Body1\" face=\"0\" configuration=\"Default\" material=\"wood\" angle=\"0.5\"/></Document>")), swDocumentTypes_e.swDocPART);
            var texture = part.GetAllSolidBodies()[0].GetFaces()[0].GetTexture("Default");
            Assert.Equal(("wood", 0.5), (texture.FileName(), texture.Angle()));
            var face = part.GetAllSolidBodies()[0].GetFaces()[0].AsEntity();
            var rm = part.CreateRenderMaterial(p2m, part);
            rm.ColorForm = 2;
            rm.PrimaryColor = 0x0000FF;
            Assert.True(rm.AddEntity(face));
            // The material is applied to every display state of the active configuration, which
            // makes it the single active render material asserted next.
            Assert.True(part.AddDisplayStateSpecificRenderMaterial(rm, part.GetActiveConfiguration().GetDisplayStateNames()));
            var active = Assert.Single(part.GetActiveRenderMaterials());
            Assert.Equal(0x0000FF, active.GetAppearanceSetting().Color);
            // A part-level appearance setting is recolored and written into the active material
            // for that material's own display states; GetThisAppearanceSetting then returns the
            // new color.
            var setting = part.GetAppearanceSetting();
            setting.Color = 0x00FF00;
            Assert.True(active.SetThisAppearanceSetting(setting, active.GetThisDisplayStateSettings()));
            Assert.Equal(0x00FF00, active.GetThisAppearanceSetting(out _).Color);

            var decal = part.CreateDecal(part);
            decal.AddEntity(face);
            // The id that AddDecal returns is the handle that DeleteDecal takes later.
            int id = part.AddDecal(decal);
            Assert.Equal(face, Assert.Single(Assert.Single(part.GetDecals()).GetEntities()));
            Assert.True(part.DeleteDecal(id));
            Assert.True(part.DeleteRenderMaterial(active));
            Assert.Empty(part.GetActiveRenderMaterials());
            Assert.Empty(part.GetDecals());
        }

        /// <summary>
        /// Records the failure paths: missing material files, appearance data on a material that
        /// was never added, and decal ids that are repeated or unknown.
        /// </summary>
        [Fact]
        public void AppearanceErrors()
        {
            var folder = Docs.Folder();
            var part = (PartDocument)Open(Docs.Write(folder, "a.SLDPRT", Part), swDocumentTypes_e.swDocPART);
            Assert.Null(part.CreateRenderMaterial(Path.Combine(folder, "missing.p2m"), part));
            var rm = part.CreateRenderMaterial(Docs.Write(folder, "red.p2m", ""), part);
            rm.Height = 0.3;
            var copy = part.CreateRenderMaterial(Path.Combine(folder, "red.p2m"), part);
            // setPropertiesFrom copies Height from rm into a second material created from the same
            // file.
            copy.setPropertiesFrom(rm);
            Assert.Equal(0.3, copy.Height);
            // rm was never added to the part, so it has no appearance setting and the out
            // display-state value is also null.
            Assert.Null(rm.GetThisAppearanceSetting(out var dss));
            Assert.Null(dss);
            var decal = part.CreateDecal(part);
            // The first decal added gets id 0. Adding the same decal again returns -1, and
            // deleting the unknown id 5 returns false.
            Assert.Equal(0, part.AddDecal(decal));
            Assert.Equal(-1, part.AddDecal(decal));
            Assert.False(part.DeleteDecal(5));
        }

        /// <summary>
        /// Covers lights read from the XML, scene floor offset, cameras and named views on one
        /// part.
        /// </summary>
        [Fact]
        public void SceneLightsCamerasAndViews()
        {
            var folder = Docs.Folder();
            var doc = Open(Docs.Write(folder, "a.SLDPRT", "<Document type=\"Part\">"
                + "<Light id=\"3\" name=\"Spot\" userName=\"Spot1\" values=\"2 0.5 1 1 1 0 0.1 0 0 -1 0 0.4 0 0 0 0 0.3 0 1\"/></Document>"), swDocumentTypes_e.swDocPART);
            var light = doc.GetActiveLights().Single();
            // The asserted type, intensity, direction Y, specular and user name all come from the
            // Light element; UserName returns the userName attribute, not name.
            Assert.Equal((LightType.LT_SPOT, 0.5, -1.0, 0.3, "Spot1"), (light.Type, light.Intensity, light.Direction.Y, light.Specular, light.UserName));
            doc.Save();
            // Reopening the saved path and reading ConeAngle 0.4 checks that light values survive
            // a save.
            Assert.Equal(0.4, Open(doc.PathName, swDocumentTypes_e.swDocPART).GetActiveLights().Single().ConeAngle);

            var scene = doc.GetActiveConfiguration().GetScene();
            scene.FloorOffset = 0.1;
            // Modify writes the change back, so a fresh GetScene returns the new FloorOffset.
            Assert.True(scene.Modify());
            Assert.Equal(0.1, doc.GetActiveConfiguration().GetScene().FloorOffset);

            doc.RotateModelView(90, 0);
            var camera = doc.InsertCamera();
            // After RotateModelView(90, 0), the inserted camera looks along -Y.
            Assert.Equal(-1, camera.GetViewVector().Y, 9);
            doc.InsertStandardViewCameras(new[] { "Front", "Top" });
            // The standard-view cameras take the names passed in and follow Camera1 in the list.
            Assert.Equal(new[] { "Camera1", "Front", "Top" }, doc.GetCameras().Select(c => c.Name));
            Assert.True(doc.SetCameraOnActivewView("Top"));
            Assert.Equal("Top", doc.GetCurrentViewAsCamera().Name);

            // The camera is cleared so that zoom and named views control the view: "*Front" gives
            // depth 1, and "Near", saved after ZoomModelView(4), gives 1 / 4 = 0.25.
            doc.ActiveView.Camera = null;
            doc.ZoomModelView(4);
            doc.NameView("Near");
            doc.ShowNamedView("*Front");
            Assert.Equal(1, doc.GetCameraDefinition().FieldOfViewDepth);
            doc.ShowNamedView("Near");
            Assert.Equal(0.25, doc.GetCameraDefinition().FieldOfViewDepth);
            Assert.False(doc.SetCameraOnActivewView("Missing"));
        }

        /// <summary>
        /// Dimension values convert between document millimetres and system metres, and string
        /// parameters parse by type.
        /// </summary>
        [Fact]
        public void DimensionsAndParameters()
        {
            var folder = Docs.Folder();
            var doc = Open(Docs.Write(folder, "a.SLDPRT", Extruded + "<Parameter name=\"Finish\" type=\"1\" value=\"matte\"/>" +
                "<Parameter name=\"Axis\" type=\"3\" value=\"0 0 1\"/></Document>"), swDocumentTypes_e.swDocPART);
            var d1 = doc.getParameterDimension("D1@Boss-Extrude1");
            Assert.True(d1.setUserValueThisConfiguration(25));
            // The user value 25 is in the document's millimetres; the system value is in metres,
            // 25 / 1000 = 0.025.
            Assert.Equal((25.0, 0.025), (d1.getValueThisConfiguration(), d1.GetSystemValueThisConfiguration()));
            doc.ShowConfiguration("Big");
            var big = doc.getParameter("D1@Boss-Extrude1");
            // In the "Big" configuration, D1 reads as 10.0, the stored 0.01 m expressed in
            // millimetres.
            Assert.Equal(10.0, (double)big.Value, 9);
            big.SetValueFromString("12.5");
            // The string "12.5" is read in millimetres and stored as 0.0125 m; a non-numeric
            // string throws FormatException.
            Assert.Equal(0.0125, doc.SelectDisplayDimension("D1@Boss-Extrude1").GetDimension().GetSystemValueThisConfiguration(), 9);
            Assert.Throws<System.FormatException>(() => big.SetValueFromString("ten"));

            var finish = doc.getParameter("Finish");
            finish.SetValueFromString("gloss");
            Assert.Equal("gloss", doc.getParameter("Finish").Value);
            var axis = doc.getParameter("Axis");
            axis.SetValueFromString("1 0 0");
            Assert.Equal(new Vector3(1, 0, 0), doc.getParameter("Axis").Value);
        }

        [Fact]
        public void AddedDimensions()
        {
            var doc = Open(Docs.Write(Docs.Folder(), "a.SLDPRT", "<Document type=\"Part\"/>"), swDocumentTypes_e.swDocPART);
            doc.SketchManager.Create2DSketch(doc.FrontPlane);
            // A line from the origin to (0.03, 0.04) has length 0.05, horizontal extent 0.03 and
            // vertical extent 0.04, which are the three values expected.
            var line = doc.SketchManager.CreateLine(new Vector3(0, 0, 0), new Vector3(0.03, 0.04, 0), false);
            var lengths = new[] { DimensionType.LinearDimension, DimensionType.HorLinearDimension, DimensionType.VertLinearDimension }.Select(type =>
            {
                line.Select(false, null);
                return doc.AddDimension(new Vector3(0.1, 0.1, 0), type).GetDimension().GetSystemValueThisConfiguration();
            });
            Assert.Equal(new[] { 0.05, 0.03, 0.04 }, lengths.Select(l => Math.Round(l, 9)));
            var d2 = doc.SelectDisplayDimension("D2@Sketch1");
            Assert.True(doc.AlignDimensions(AlignDimensionType.AutoArrange, 0.01));
            // AutoArrange with spacing 0.01 is expected to move D2's annotation to (0.1, 0.01, 0).
            Assert.Equal(new[] { 0.1, 0.01, 0 }, d2.GetAnnotation().GetPosition());
        }

        [Fact]
        public void ParameterErrors()
        {
            var folder = Docs.Folder();
            var doc = Open(Docs.Write(folder, "a.SLDPRT", "<Document type=\"Part\"><Parameter name=\"Finish\" type=\"1\" value=\"matte\"/></Document>"),
                swDocumentTypes_e.swDocPART);
            // Unknown names return null, and getParameterDimension returns null for a parameter
            // that is not a dimension.
            Assert.Null(doc.getParameter("D9@Sketch9"));
            Assert.Null(doc.getParameterDimension("Finish"));
            // Assigning Value directly throws NotSupportedException; the other tests change values
            // through SetValueFromString.
            Assert.Throws<NotSupportedException>(() => doc.getParameter("Finish").Value = "gloss");
            Assert.Throws<SWAPIException>(() => doc.SelectDisplayDimension("D9@Sketch9"));
        }
    }
}
