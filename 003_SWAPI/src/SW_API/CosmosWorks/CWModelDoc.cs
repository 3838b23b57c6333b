/*
 * Wraps a Simulation model document and exposes its study manager, returning null rather than a
 * wrapper around null when none exists.
 */
namespace SW_API.CosmosWorks
{
    public class CWModelDoc
    {
        internal SolidWorks.Interop.cosworks.CWModelDoc _cwModelDoc;

        public CWModelDoc(SolidWorks.Interop.cosworks.CWModelDoc cwModelDoc)
        {
            _cwModelDoc = cwModelDoc;
        }

        public CWStudyManager StudyManager
        {
            get
            {
                if (_cwModelDoc.StudyManager == null) { return null; }
                return new CWStudyManager(_cwModelDoc.StudyManager);
            }
        }
    }
}
