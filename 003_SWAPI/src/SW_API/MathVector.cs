using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;

namespace SW_API
{
    /// <summary>
    /// Represents a vector in 3D space. The elements in the vector are arranged in one column and three rows.
    /// </summary>
    public class MathVector : SWObject
    {
        internal SolidWorks.Interop.sldworks.MathVector _mathVector;

        /// <summary>
        /// No null check is made, so the wrapped interop vector may be null.
        /// </summary>
        internal MathVector(SolidWorks.Interop.sldworks.MathVector mathVector)
        {
            _mathVector = mathVector;
        }

        public Vector3 ToVector3()
        {
            return _mathVector.ToVector3();
        }

    }
}
