/*
 * Wraps the Simulation study manager, giving the study count and index lookup. GetStudy returns
 * null when the interop call yields no study, so callers must check before using the result.
 */
namespace SW_API.CosmosWorks
{
    public class CWStudyManager
    {
        internal SolidWorks.Interop.cosworks.CWStudyManager _studyManager;

        public CWStudyManager(SolidWorks.Interop.cosworks.CWStudyManager studyManager)
        {
            _studyManager = studyManager;
        }

        public int StudyCount { get { return _studyManager.StudyCount; } }

        public CWStudy GetStudy(int index)
        {
            SolidWorks.Interop.cosworks.CWStudy study = _studyManager.GetStudy(index);
            if (study == null)
            {
                return null;
            }
            return new CWStudy(study);
        }
    }
}
