/*
 * Tests the data side of SW_API: design tables held in a part and exported to Excel,
 * variable-pattern data, Document Manager configurations and components, Simulation studies and
 * the logger. The Open helper wraps the given XML in a Part document named p.SLDPRT and opens it
 * through a new SldWorks wrapper. An existing application can be passed in, so an add-in loaded on
 * it, such as Simulation, is seen by the document.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.cosworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using SW_API;
using DM = SW_API.DocumentManager;
using Xunit;
using Interop = SolidWorks.Interop.sldworks;

namespace Tests
{
    public class SwApiDataTests
    {
        /// <summary>
        /// The first row holds the parameter names after an empty corner cell. Each later row is
        /// one configuration, e.g. Large has D1@Sketch1 = 20 and D2@Sketch1 = 8.
        /// </summary>
        const string Table = "<DesignTable><Row><Cell/><Cell>D1@Sketch1</Cell><Cell>D2@Sketch1</Cell></Row>"
            + "<Row><Cell>Small</Cell><Cell>10</Cell><Cell>4</Cell></Row><Row><Cell>Large</Cell><Cell>20</Cell><Cell>8</Cell></Row></DesignTable>";

        static ModelDocument Open(string folder, string xml, out SldWorks sw, Interop.SldWorks app = null)
        {
            sw = new SldWorks(app ?? new Interop.SldWorks());
            return sw.OpenDoc(Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\">" + xml + "</Document>"), "", (int)swDocumentTypes_e.swDocPART);
        }

        [Fact]
        public void DesignTables()
        {
            var folder = Docs.Folder();
            var doc = Open(folder, Table, out _);
            var data = doc.getDesignTable();
            // Values are looked up by configuration row and parameter column, then converted,
            // since getValue's result is taken as an object.
            Assert.Equal(20.0, Convert.ToDouble(data.getValue("Large", "D1@Sketch1")));
            Assert.Equal(4.0, Convert.ToDouble(data.getValue("Small", "D2@Sketch1")));

            var xlsx = Path.Combine(folder, "table.xlsx");
            // Exporting to xlsx and reading it back must give the same values as the table in the
            // part.
            var read = doc.ExportAndReadDesignTable(xlsx);
            Assert.Equal(8.0, Convert.ToDouble(read.getValue("Large", "D2@Sketch1")));
            using (var external = new ExternalDesignTable(xlsx))
                Assert.Equal(new[] { "D1@Sketch1", "D2@Sketch1" }, external.GetParameterKeys());

            // A pattern driven by D1@Sketch1 with three values is saved to Excel. Reading that
            // file into a pattern made for D2@Sketch1 with one value replaces its data, giving a
            // count of 3 and D1@Sketch1 as the controlling dimension.
            var pattern = doc.FeatureManager.CreateNewVarPattern(doc.FirstFeature(), new[] { "D1@Sketch1" }, new[] { 5.0, 6.0, 7.0 }).GetVarPatternFeatureData();
            pattern.SaveToExcel(Path.Combine(folder, "pattern.xlsx"));
            var other = doc.FeatureManager.CreateNewVarPattern(doc.FirstFeature(), new[] { "D2@Sketch1" }, new[] { 1.0 }).GetVarPatternFeatureData();
            other.ReadFromExcel(Path.Combine(folder, "pattern.xlsx"));
            Assert.Equal(3, other.Count);
            Assert.Equal("D1@Sketch1", other.GetControllingDimensionName(0));
        }

        [Fact]
        public void DesignTableMissing()
        {
            var folder = Docs.Folder();
            var doc = Open(folder, Table, out _);
            // After deletion, GetDesignTable returns null, while getDesignTable and
            // saveDesignTable throw SWAPIException.
            doc.DeleteDesignTableIfExists();
            Assert.Null(doc.GetDesignTable());
            Assert.Throws<SWAPIException>(() => doc.getDesignTable());
            Assert.Throws<SWAPIException>(() => doc.saveDesignTable(Path.Combine(folder, "table.xlsx")));

            // A missing external file throws SWAPIException from the document method but
            // FileNotFoundException from the ExternalDesignTable constructor.
            Assert.Throws<SWAPIException>(() => doc.ReadExternalDesignTable(Path.Combine(folder, "missing.xlsx")));
            Assert.Throws<FileNotFoundException>(() => new ExternalDesignTable(Path.Combine(folder, "missing.xlsx")));
        }

        [Fact]
        public void DocumentManager()
        {
            var folder = Docs.Folder();
            Docs.Write(folder, "p.SLDPRT", "<Document type=\"Part\"><Configuration name=\"Default\"/><Configuration name=\"Long\"/></Document>");
            // The Default configuration has a comment, a Mass property whose value is a quoted
            // link, and a text Code. Its one component uses configuration Long of p.SLDPRT, is
            // suppressed, and has a transform whose tenth entry is 0.5.
            var asm = Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\" activeConfiguration=\"Default\"><Configuration name=\"Default\" comment=\"first\">"
                + "<CustomProperty name=\"Mass\" type=\"30\" value=\"&quot;SW-Mass@@Default@a.SLDASM&quot;\"/><CustomProperty name=\"Code\" type=\"30\" value=\"A-1\"/></Configuration>"
                + "<Component name=\"p-1\" path=\"p.SLDPRT\" configuration=\"Long\" suppressed=\"true\" transform=\"1 0 0 0 1 0 0 0 1 0.5 0 0 1 0 0 0\"/></Document>");

            // Wraps the Document Manager configuration found by name in the assembly opened
            // read-only.
            var config = new DM.Configuration((SwDMConfiguration14)new SwDMDocument20(asm, true).ConfigurationManager.GetConfigurationByName("Default"));
            Assert.Equal("first", config.Comment);
            Assert.Equal("A-1", config.GetCustomPropertyValue("Code", out CustomInfoType type));
            Assert.Equal(CustomInfoType.Text, type);
            var mass = config.GetAllCustomPropertyNamesAndValues().First();
            // LinkedTo holds the link without the surrounding quotes.
            Assert.Equal(("Mass", CustomInfoType.Text, "SW-Mass@@Default@a.SLDASM"), (mass.Name, mass.Type, mass.LinkedTo));

            var component = Assert.Single(config.GetComponents());
            Assert.Equal(Path.Combine(folder, "p.SLDPRT"), component.PathName);
            // The component's path is resolved against the assembly's folder, and ConfigurationID
            // is 1 for Long, the part's second configuration.
            Assert.Equal((DM.DocumentType.Part, 1, 0.5), (component.DocumentType, component.ConfigurationID, component.Transform[9]));
            Assert.True(component.IsSuppressed());
        }

        [Fact]
        public void DocumentManagerLicenceRefused()
        {
            var part = Docs.Write(Docs.Folder(), "p.SLDPRT", "<Document type=\"Part\"><Configuration name=\"Default\"/></Document>");
            // Without a Document Manager licence, building the document wrapper ends in
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new DM.Document(part, true));
        }

        [Fact]
        public void Simulation()
        {
            var folder = Docs.Folder();
            var app = new Interop.SldWorks();
            var simulation = new CwAddincallback(app);
            // The callback is loaded into the same application that Open uses, so GetCosWorks on
            // the wrapper finds it.
            app.LoadAddIn("SldWorks.Simulation", simulation);
            Open(folder, "", out var sw, app);
            var study = simulation.CosmosWorks.ActiveDoc.StudyManager.CreateNewStudy("Static 1");

            var studies = sw.GetCosWorks().ActiveDoc.StudyManager;
            Assert.Equal(1, studies.StudyCount);
            Assert.Equal("Static 1", studies.GetStudy(0).Name);
            // A study has no valid mesh until one is assigned through the study object created
            // above.
            Assert.False(studies.GetStudy(0).MeshValid);
            study.Mesh = new CWMesh(1200);
            Assert.True(studies.GetStudy(0).MeshValid);
            // Export returns 0 and writes the named file into the folder.
            Assert.Equal(0, studies.GetStudy(0).ExportSimulationStudy(folder, "static.txt", 0, 1, 1, 0, 0));
            Assert.True(File.Exists(Path.Combine(folder, "static.txt")));
        }

        [Fact]
        public void SimulationMissing()
        {
            var app = new Interop.SldWorks();
            // Without the Simulation add-in GetCosWorks returns null. With it but no document,
            // ActiveDoc is null.
            Assert.Null(new SldWorks(app).GetCosWorks());
            app.LoadAddIn("SldWorks.Simulation", new CwAddincallback(app));
            var sw = new SldWorks(app);
            Assert.Null(sw.GetCosWorks().ActiveDoc);
            Open(Docs.Folder(), "", out sw, app);
            var studies = sw.GetCosWorks().ActiveDoc.StudyManager;
            Assert.Equal(0, studies.StudyCount);
            // After a document opens, an empty study manager reports 0 studies, and GetStudy(0)
            // returns null instead of throwing.
            Assert.Null(studies.GetStudy(0));
        }

        [Fact]
        public void Logging()
        {
            var log = Path.Combine(Docs.Folder(), "swapi.log");
            using (var form = new Form())
            {
                // The log form adds a RichTextBox to the given form, and messages are also written
                // to the chosen file.
                SWLogger.showLogForm(form);
                SWLogger.setLogLocation(log);
                var e = new SWAPIException("Export failed", new InvalidOperationException("wrap", new IOException("disk full")));
                // The message joins its own text and each inner exception's message, each followed
                // by a newline. Creating the exception alone also logs it as an error, as the box
                // and file checks show.
                Assert.Equal("Export failed" + Environment.NewLine + "wrap" + Environment.NewLine + "disk full" + Environment.NewLine, e.Message);
                // Warn formats its arguments like string.Format, and Info can take a lambda that
                // builds the text.
                SWLogger.Warn("{0} views", 3);
                SWLogger.Info(() => "lazy info");
                var box = form.Controls.OfType<RichTextBox>().Single();
                Assert.Contains("Export failed", box.Text);
                Assert.Contains("3 views", box.Text);
                Assert.Contains("lazy info", box.Text);

                // After cleanLogs, later messages reach neither the box nor the file.
                SWLogger.cleanLogs();
                SWLogger.Info("after cleaning");
                Assert.DoesNotContain("after cleaning", box.Text);
            }
            // Each line in the file carries the level and the SWAPI logger name before the
            // message.
            var text = File.ReadAllText(log);
            Assert.Contains("ERROR SWAPI Export failed", text);
            Assert.Contains("WARN SWAPI 3 views", text);
            Assert.DoesNotContain("after cleaning", text);
        }
    }
}
