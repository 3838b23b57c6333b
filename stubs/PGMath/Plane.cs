// Stand-in for PG.Math (a geometry library that no registry serves): the plane through three points and its unit normal.
// It works on SystemEx.Vector3, so SW_API.csproj compiles it (the stubs project sits below SystemEx).
using SystemEx;

namespace PG.Math
{
    public class Plane
    {
        public Vector3 Normal { get; private set; }

        public static Plane Through(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            var normal = (p2 - p1).Cross(p3 - p1);
            return new Plane { Normal = new Vector3(normal.X / normal.Norm, normal.Y / normal.Norm, normal.Z / normal.Norm) };
        }
    }
}
