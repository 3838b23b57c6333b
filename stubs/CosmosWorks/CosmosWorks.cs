// Stand-in for SolidWorks Simulation (CosmosWorks, which can't run here): the add-in object over a SldWorks,
// studies with a mesh per open document, and the study export writing a file into the given folder.
using System.IO;
using System.Runtime.CompilerServices;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.Interop.cosworks
{
    /// <summary>The Simulation add-in of one SldWorks; the host makes it known with app.LoadAddIn("SldWorks.Simulation", new CwAddincallback(app)).</summary>
    public class CwAddincallback
    {
        public CwAddincallback(SldWorks app) { CosmosWorks = new CosmosWorks(app); }
        public CosmosWorks CosmosWorks { get; }
    }

    public class CosmosWorks
    {
        readonly ConditionalWeakTable<ModelDoc2, CWModelDoc> _docs = new ConditionalWeakTable<ModelDoc2, CWModelDoc>();
        readonly SldWorks _app;

        internal CosmosWorks(SldWorks app) { _app = app; }

        /// <summary>The Simulation side of the active document (the same one each time), null when no document is active.</summary>
        public CWModelDoc ActiveDoc => _app.ActiveDoc is ModelDoc2 doc ? _docs.GetValue(doc, d => new CWModelDoc()) : null;
    }

    public class CWModelDoc
    {
        public CWStudyManager StudyManager { get; } = new CWStudyManager();
    }

    public class CWStudyManager
    {
        readonly System.Collections.Generic.List<CWStudy> _studies = new System.Collections.Generic.List<CWStudy>();

        public int StudyCount => _studies.Count;

        /// <summary>0-based; null when there is no such study.</summary>
        public CWStudy GetStudy(int index) => index >= 0 && index < _studies.Count ? _studies[index] : null;

        public CWStudy CreateNewStudy(string name)
        {
            var study = new CWStudy(name);
            _studies.Add(study);
            return study;
        }
    }

    public class CWStudy
    {
        internal CWStudy(string name) { Name = name; }
        public string Name { get; }

        /// <summary>Null until the study is meshed.</summary>
        public CWMesh Mesh { get; set; }

        /// <summary>Writes the study (name, mesh elements, numbering offsets, format, unit) as text to locationPath\fileName.
        /// Returns 0, or 1 when there is no meshed element to export.</summary>
        public int ExportSimulationStudy(string locationPath, string fileName, int format, int nodeOffset, int elementOffset, int option, int unit)
        {
            if (Mesh == null || Mesh.ElementCount == 0) return 1;
            // This stub writes its arguments as plain text lines whatever the format. Simulation
            // itself exports the study in the format chosen by format.
            File.WriteAllLines(Path.Combine(locationPath, fileName), new[]
            {
                "Study " + Name, "Elements " + Mesh.ElementCount, "NodeOffset " + nodeOffset, "ElementOffset " + elementOffset,
                "Format " + format, "Option " + option, "Unit " + unit
            });
            return 0;
        }
    }

    public class CWMesh
    {
        public CWMesh(int elementCount) { ElementCount = elementCount; }
        public int ElementCount { get; }
    }
}
