/*
 * Exercises the SW_API wrappers over a new Interop.SldWorks. The AddIn base class is checked as it
 * tracks open documents, builds and removes command tabs and drives a progress bar. The SldWorks
 * wrapper is checked opening, activating and closing documents. ModelDocument is checked on names,
 * type flags, length units and saving.
 */
using System.IO;
using SolidWorks.Interop.swconst;
using SW_API;
using SW_API.Addin;
using Xunit;
using Interop = SolidWorks.Interop.sldworks;

namespace Tests
{
    public class SwApiAppTests
    {
        /// <summary>
        /// Makes the protected initAddin callable, passing the application and 7 as its second
        /// argument.
        /// </summary>
        class TestAddIn : AddIn
        {
            public void Start(object sw) => initAddin(sw, 7);
        }

        [Fact]
        public void AddInBase()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "a.SLDPRT", "<Document type=\"Part\"/>");
            var asm = Docs.Write(folder, "b.SLDASM", "<Document type=\"Assembly\"/>");
            var app = new Interop.SldWorks();
            var addin = new TestAddIn();
            addin.Start(app);
            addin.SWInstance.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);

            // Attaching handlers picks up the part that is already open. Later opens and closes
            // then update _openDocs.
            addin.AttachEventHandlers();
            Assert.Single(addin._openDocs);
            addin.SWInstance.OpenDoc(asm, "", (int)swDocumentTypes_e.swDocASSEMBLY);
            Assert.Equal(2, addin._openDocs.Count);
            addin.SWInstance.CloseDoc(part);
            // Closing the part leaves only the assembly, keyed by its AssemblyDocument.
            Assert.IsType<AssemblyDocument>(Assert.Single(addin._openDocs).Key);

            // The group must be activated before its command IDs can be put on a tab box.
            var group = addin.CmdMgr.CreateCommandGroup(5, "Tools", "tip", "hint", true, -1);
            group.AddCommandItem("Run", 0, "hint", "tip", 0, "Run", "", 1, 3);
            Assert.True(group.Activate());
            addin.CmdMgr.AddCommandTab(DocumentTypes.Part, "Tools").AddCommandTabBox().AddCommands(new[] { group.GetCommandID(0) }, new[] { 0 });
            var tab = addin.CmdMgr.GetCommandTab(DocumentTypes.Part, "Tools");
            // Removing the tab makes a later lookup by type and title return null.
            Assert.True(addin.CmdMgr.RemoveCommandTab(tab));
            Assert.Null(addin.CmdMgr.GetCommandTab(DocumentTypes.Part, "Tools"));

            var bar = addin.GetUserProgressBar();
            // Start and End report true while UpdateProgress reports false. Chaining with && stops
            // at the first unexpected result.
            Assert.True(bar.Start(0, 2, "Export") && !bar.UpdateProgress(1) && bar.End());

            // Detaching stops tracking and clears every document.
            addin.DetachEventHandlers();
            Assert.Empty(addin._openDocs);
        }

        [Fact]
        public void Application()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "a.SLDPRT", "<Document type=\"Part\"/>");
            var asm = Docs.Write(folder, "b.SLDASM", "<Document type=\"Assembly\"/>");
            var sw = new SldWorks(new Interop.SldWorks());
            Assert.Null(sw.GetActiveDocument());

            var p = sw.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);
            var a = sw.OpenDoc(asm, "", (int)swDocumentTypes_e.swDocASSEMBLY);
            // The last document opened is the active one, while the first document stays the part.
            Assert.Equal(a, sw.GetActiveDocument());
            Assert.Equal(p, sw.GetFirstDocument());
            Assert.Equal(p, sw.ActivateDoc(part, false, 0));
            Assert.True(sw.GetActiveDocument().IsPart);

            sw.CloseDoc(part);
            Assert.Equal(a, sw.GetFirstDocument());
            // A closed or missing file makes ActivateDoc and OpenDoc throw SWAPIException rather
            // than return null.
            Assert.Throws<SWAPIException>(() => sw.ActivateDoc(part, false, 0));
            Assert.Throws<SWAPIException>(() => sw.OpenDoc(Path.Combine(folder, "missing.SLDPRT"), "", (int)swDocumentTypes_e.swDocPART));
        }

        [Fact]
        public void Document()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "a.SLDPRT", "<Document type=\"Part\" lengthUnit=\"swINCHES\"/>");
            var sw = new SldWorks(new Interop.SldWorks());
            var doc = sw.OpenDoc(part, "", (int)swDocumentTypes_e.swDocPART);

            Assert.Equal("a.SLDPRT", doc.FileName);
            Assert.Equal(part, doc.PathName);
            Assert.True(doc.IsPart && !doc.IsAssembly && !doc.IsDrawing);
            // The document uses inches, so 0.0508 m divided by 0.0254 m per inch gives "2".
            Assert.Equal("2", doc.GetUserLengthUnit(0.0508));
            Assert.True(doc.Rebuild());
            // Hiding and then unhiding leaves the feature manager shown.
            Assert.True(doc.HideFeatureManager() && doc.HideFeatureManager(false) && !doc._modelDoc.Extension.FeatureManagerHidden);

            // The "copies" folder does not exist yet; SaveAs still succeeds and the file appears.
            var copy = Path.Combine(folder, "copies", "b.SLDPRT");
            Assert.True(doc.SaveAs(copy));
            Assert.True(File.Exists(copy));
            Assert.True(doc.Save());
            doc.Close();
            Assert.Null(sw.GetFirstDocument());
            // The copy keeps the inch setting when reopened.
            Assert.Equal("2", sw.OpenDoc(copy, "", (int)swDocumentTypes_e.swDocPART).GetUserLengthUnit(0.0508));
        }
    }
}
