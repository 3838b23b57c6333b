/*
 * Runs the add-in's commands end to end against SolidWorks, with forms answered in code. Each test
 * writes XML part or assembly documents into a fresh folder and opens them through a TestAddin. It
 * then runs a command and checks the text of its message box, plus the files, custom properties or
 * features the command leaves behind. Message and FormDriver answer the dialogs a command opens,
 * in the order given, and then close the message box. Table builds Excel inputs with ClosedXML,
 * Choose fills in Mono's file dialog, and DesignTable writes design tables in the XML form that
 * the update tests read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;
using Xunit;

namespace Tests
{
    public class AddinCommandTests
    {
        // Mono's file dialog hangs when the folder it showed last (kept in ~/.mono/mwf_config) is gone: start it afresh.
        static AddinCommandTests() =>
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "mwf_config"));

        /// <summary>Runs a command, answers the forms before its message box, and returns the message.</summary>
        static string Message(Action command, params Action<Form>[] before)
        {
            string text = null;
            // The closer is appended after the given handlers, so it answers the form that follows
            // them and stores that form's text; if it never runs, null is returned.
            FormDriver.Run(command, before.Append(FormDriver.Close(t => text = t)).ToArray());
            return text;
        }

        [Fact]
        public void BoundingBox()
        {
            var folder = Docs.Folder();
            // Boxes are in metres and the properties in millimetres: Body1 spans 0.1 by 0.02 by
            // 0.03, which gives 100x20x30.
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" +
                "<Body name=\"Body1\" box=\"0 0 0 0.1 0.02 0.03\"/><Body name=\"Body2\" box=\"0 0 0 0.04 0.05 0.06\"/></Document>");
            // The tenth to twelfth transform numbers are the translation, so p-2 sits 0.5 further
            // along X than p-1.
            var asm = Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\">" +
                "<Component name=\"p-1\" path=\"p.SLDPRT\"/>" +
                "<Component name=\"p-2\" path=\"p.SLDPRT\" transform=\"1 0 0 0 1 0 0 0 1 0.5 0 0 1 0 0 0\"/></Document>");
            var addin = new TestAddin();
            var p = addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            Assert.StartsWith("Bounding Box calculated", Message(() => Assert.True(addin.Click("CalculateBoundingBox"))));
            var props = p.GetCustomPropertyManager("");
            Assert.Equal("100x20x30", props.GetValue("3D Bounding Box (Body1) XxYxZ length"));
            Assert.Equal("40x50x60", props.GetValue("3D Bounding Box (Body2) XxYxZ length"));
            p.Save();
            p.Close();
            // Reopening after Save shows that the bounding box feature was written to the file,
            // not only kept in the open document.
            Assert.NotNull(addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART).FeatureByName("3DBoundingBox(Body1)"));

            var a = addin.SWInstance.OpenDoc(asm, "", (int)swDocumentTypes_e.swDocASSEMBLY);
            // Clicking twice checks that a second run does not add a second box: the single-match
            // assertion below fails if two features share the name.
            for (int i = 0; i < 2; i++)
                Message(() => Assert.True(addin.Click("CalculateBoundingBox")));
            // p-1 covers X 0 to 0.1 and p-2, moved by 0.5, covers 0.5 to 0.6, so the union is 0.6
            // m, or 600, long; Y and Z come from Body2's 0.05 and 0.06.
            Assert.Equal("600x50x60", a.GetCustomPropertyManager("").GetValue("3D Bounding Box XxYxZ length"));
            Assert.Single(a.FeatureManager.GetFeatures(false).Where(f => f.Name == "3DBoundingBox(a.SLDASM)"));
        }

        /// <summary>
        /// Body1 spans X 0 to 0.1 and Body2 spans X 0.2 to 0.3, which leaves a gap that a plane at
        /// X 0.15 splits; the string also closes the Document element.
        /// </summary>
        const string TwoBodies = "<Body name=\"Body1\" box=\"0 0 0 0.1 0.02 0.03\"/><Body name=\"Body2\" box=\"0.2 0 0 0.3 0.02 0.03\"/></Document>";

        [Fact]
        public void SaveBodies()
        {
            var folder = Docs.Folder();
            // Axes along Y and Z give the plane an X normal, so through origin 0.15 it separates
            // the two bodies.
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" +
                "<Feature name=\"SPLIT-PLANE\" type=\"RefPlane\" id=\"1\" origin=\"0.15 0 0\" xAxis=\"0 1 0\" yAxis=\"0 0 1\"/>" + TwoBodies);
            // This part is never opened; the check below expects no jpg to appear beside it.
            var other = Docs.Write(Directory.CreateDirectory(Path.Combine(folder, "other")).FullName, "o.SLDPRT", "<Document type=\"Part\"/>");
            var addin = new TestAddin();
            var p = addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            Assert.Equal("Active document exported successfully!", Message(addin.SaveBodies));
            Assert.False(File.Exists(Path.ChangeExtension(other, ".jpg")));
            foreach (var body in new[] { "Body1", "Body2" })
            {
                // Each body goes into a folder named after it, beside the part, holding a part
                // file and a non-empty preview image.
                Assert.Contains(body, File.ReadAllText(Path.Combine(folder, body, body + ".SLDPRT")));
                Assert.True(new FileInfo(Path.Combine(folder, body, body + ".jpg")).Length > 0);
            }
            Assert.NotNull(p.FeatureByName("Save bodies1"));
        }

        [Fact]
        public void SaveBodiesRefused()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" + TwoBodies);
            var asm = Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\"/>");
            var addin = new TestAddin();
            addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            // This part has no SPLIT-PLANE feature, so the command stops when it tries to select
            // it.
            Assert.Equal("Failed to select \"SPLIT-PLANE\"", Message(addin.SaveBodies));
            addin.App.NewDocument(part, 0, 0, 0);
            // A new document has no file yet, and it is refused before any split.
            Assert.Equal("Please save document first!", Message(addin.SaveBodies));
            addin.SWInstance.OpenDoc(asm, "", (int)swDocumentTypes_e.swDocASSEMBLY);
            Assert.Equal("Cannot save bodies. Bodies can be saved only in part document!", Message(addin.SaveBodies));
        }

        [Fact]
        public void ExportSimulations()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" + TwoBodies);
            var addin = new TestAddin();
            // The messages follow the order of the checks: no document open, then the Simulation
            // add-in not loaded, then no studies.
            Assert.Equal("No opened documents.", Message(addin.ExportSimulations));
            addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            Assert.Equal("SW Simulation not found.", Message(addin.ExportSimulations));
            var simulation = new SolidWorks.Interop.cosworks.CwAddincallback(addin.App);
            addin.App.LoadAddIn("SldWorks.Simulation", simulation);
            Assert.Equal("No studies to export.", Message(addin.ExportSimulations));

            var studies = simulation.CosmosWorks.ActiveDoc.StudyManager;
            // Static 2 gets no mesh; the first two studies are selected, and only Static 1 is
            // expected as a file, so the meshless Static 2 and the unselected Static 3 produce
            // none.
            studies.CreateNewStudy("Static 1").Mesh = new SolidWorks.Interop.cosworks.CWMesh(1200);
            studies.CreateNewStudy("Static 2");
            studies.CreateNewStudy("Static 3").Mesh = new SolidWorks.Interop.cosworks.CWMesh(800);
            string[] listed = null;
            FormDriver.Run(addin.ExportSimulations, form =>
            {
                var list = form.Find<ListBox>("simulationListBox");
                listed = list.Items.Cast<string>().ToArray();
                list.SetSelected(0, true);
                list.SetSelected(1, true);
                form.Find<Button>("exportBtn").PerformClick();
            });
            Assert.Equal(new[] { "Static 1", "Static 2", "Static 3" }, listed);
            Assert.True(File.Exists(Path.Combine(folder, "Static 1")));
            Assert.False(File.Exists(Path.Combine(folder, "Static 2")) || File.Exists(Path.Combine(folder, "Static 3")));
        }

        static string Table(string folder, string name, params object[] cells)
        {
            var path = Path.Combine(folder, name);
            using (var workbook = new ClosedXML.Excel.XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("List1");
                for (int i = 0; i < cells.Length; i++)
                    sheet.Cell(i / 2 + 1, i % 2 + 1).Value = ClosedXML.Excel.XLCellValue.FromObject(cells[i]);
                workbook.SaveAs(path);
            }
            return path;
        }

        /// <summary>Types the file name into Mono's file dialog and presses Open.</summary>
        static Action<Form> Choose(string path) => dialog =>
        {
            // The exact-type test leaves out controls derived from ComboBox, and Single throws
            // unless exactly one editable drop-down remains.
            dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        };

        static string DesignTable(params string[] rows) => "<DesignTable>" +
            string.Concat(rows.Select(r => "<Row>" + string.Concat(r.Split(' ').Select(c => "<Cell>" + c.Trim('-') + "</Cell>")) + "</Row>")) + "</DesignTable>";

        [Fact]
        public void UpdateDesignTables()
        {
            var folder = Docs.Folder();
            // The sheet maps D1@Sketch1 to 25, D2@Sketch1 to 0.5 and D1@Distance1 to 40 under the
            // headers Parameter and Vrednost.
            var xlsx = Table(folder, "values.xlsx", "Parameter", "Vrednost", "D1@Sketch1", 25, "D2@Sketch1", 0.5, "D1@Distance1", 40);
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" +
                DesignTable("- D1@Sketch1 D2@Sketch1 D3@Sketch1", "Default 10 5 1", "Big 20 6 2") + "</Document>");
            var asm = Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\"><Component name=\"p-1\" path=\"p.SLDPRT\"/>" +
                DesignTable("- D1@Distance1", "Default 1", "Far 2") + "</Document>");
            var addin = new TestAddin();
            addin.SWInstance.OpenDoc(asm, "", (int)swDocumentTypes_e.swDocASSEMBLY);
            Assert.Equal("Design tables updated.", Message(addin.UpdateDesignTables, Choose(xlsx)));
            // Row numbers are 1-based, and row 1 holds the headers.
            string[] Row(string file, int row) => XDocument.Load(file).Descendants("Row").ElementAt(row - 1).Elements().Select(c => c.Value).ToArray();
            // Only the Default row takes the sheet's values: D3@Sketch1, which the sheet lacks,
            // keeps 1, and the Big row stays 20, 6 and 2. Opening only the assembly still updates
            // the table of its component p.SLDPRT.
            Assert.Equal(new[] { "Default", "25", "0.5", "1" }, Row(part, 2));
            Assert.Equal(new[] { "Big", "20", "6", "2" }, Row(part, 3));
            Assert.Equal(new[] { "Default", "40" }, Row(asm, 2));
        }

        [Fact]
        public void UpdateDesignTablesRefused()
        {
            var folder = Docs.Folder();
            // The header reads 'Parameters', not 'Parameter', so the columns are not found.
            var xlsx = Table(folder, "values.xlsx", "Parameters", "Vrednost", "D1@Sketch1", 25);
            var part = Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" + DesignTable("- D1@Sketch1", "Default 10", "Big 20") + "</Document>");
            var addin = new TestAddin();
            // With no document open, the command refuses before showing any dialog, so no handler
            // is passed.
            Assert.Equal("Open part or assembly.", Message(addin.UpdateDesignTables));
            addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            Assert.Equal("Failed to find columns 'Parameter' and 'Vrednost' when reading excel file", Message(addin.UpdateDesignTables, Choose(xlsx)));
            // After the failure, the part's table is left unchanged.
            Assert.Contains("<Cell>20</Cell>", File.ReadAllText(part));
        }
    }
}
