/*
 * Keeps a native SolidWorks vertex in an internal field and exposes nothing else.
 */
namespace SW_API
{
    public class Vertex
    {
        internal SolidWorks.Interop.sldworks.Vertex _vertex;
        internal Vertex(SolidWorks.Interop.sldworks.Vertex vertex)
        {
            _vertex = vertex;
        }
    }
}
