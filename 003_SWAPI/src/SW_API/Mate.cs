using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    public class Mate : Feature
    {
        /// <summary>
        /// Keeps the Mate2 reference so mate-specific members stay reachable; the base class only
        /// receives the same object cast to Feature.
        /// </summary>
        internal SolidWorks.Interop.sldworks.Mate2 _mate;

        /// <summary>
        /// Creates a new instance of a Mate in an Assembly.
        /// </summary>
        /// <param name="mate">Mate from sldworks</param>
        /// <param name="swInstance">parent instance</param>
        internal Mate(global::SolidWorks.Interop.sldworks.Mate2 mate, SldWorks swInstance)
            : base(mate as global::SolidWorks.Interop.sldworks.Feature, swInstance)
        {
            this._mate = mate;
            
        }

    }
}
