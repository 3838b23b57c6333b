/*
 * Wraps the feature data of a local linear pattern; an object of another type makes the cast in
 * the constructor throw.
 */
namespace SW_API
{
    public class LocalLinearPatternFeatureData
    {
        internal SolidWorks.Interop.sldworks.LocalLinearPatternFeatureData _data = null;

        internal LocalLinearPatternFeatureData(object data)
        {
            _data = (SolidWorks.Interop.sldworks.LocalLinearPatternFeatureData)data;
        }
    }
}
