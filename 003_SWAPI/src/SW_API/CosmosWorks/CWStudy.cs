/*
 * Wraps one Simulation study, exposing its name, a mesh check and a pass-through export call.
 */
namespace SW_API.CosmosWorks
{
    public class CWStudy
    {
        internal SolidWorks.Interop.cosworks.CWStudy _study;

        public CWStudy(SolidWorks.Interop.cosworks.CWStudy study)
        {
            _study = study;
        }

        public string Name { get { return _study.Name; } }

        /// <summary>
        /// False both when the study has no mesh and when its mesh has zero elements, so a study
        /// that has a mesh object but no elements counts as not meshed.
        /// </summary>
        public bool MeshValid
        {
            get
            {
                SolidWorks.Interop.cosworks.CWMesh mesh = _study.Mesh;
                if (mesh == null)
                {
                    return false;
                }
                if (mesh.ElementCount == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public int ExportSimulationStudy(string locationPath, string fileName, int format, int nodeOffset, int elementOffset,
            int option, int unit)
        {
            return _study.ExportSimulationStudy(locationPath, fileName, format, nodeOffset, elementOffset, option, unit); 
        }
    }
}
