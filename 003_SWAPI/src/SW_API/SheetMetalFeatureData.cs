/*
 * Wraps a SolidWorks sheet-metal feature-data object and exposes only its thickness as a read-only
 * property.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
	public class SheetMetalFeatureData
    {
        /// <summary>
        /// Null after the public constructor, in which case reading Thickness throws
        /// NullReferenceException.
        /// </summary>
        internal SolidWorks.Interop.sldworks.SheetMetalFeatureData _data = null;
        //=========================================================================
        // definitions
        //=========================================================================
        public SheetMetalFeatureData() { }
        internal SheetMetalFeatureData(SolidWorks.Interop.sldworks.SheetMetalFeatureData data)
        {
            _data = data;
        }

        //=========================================================================
        // properties
        //=========================================================================
        public double Thickness
        {
            get
            {
                // Read from the interop object on every access, so no value is cached here.
                return _data.Thickness;
            }
        }
    }

}
