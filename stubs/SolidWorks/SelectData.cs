// Stand-in for SolidWorks (a CAD system that can't run here): selection data.
namespace SolidWorks.Interop.sldworks
{
    public class SelectData
    {
    }
}
