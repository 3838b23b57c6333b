/*
 * Feature subclasses for particular feature types; each constructor hands the native feature and
 * the SolidWorks instance to Feature unchanged. UnknownFeature can also start empty and get its
 * native feature set later.
 */
namespace SW_API
{
    /// <summary>
    /// A feature of a type that has no class of its own.
    /// </summary>
    public class UnknownFeature : Feature
    {
        internal UnknownFeature(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance) : base(feature, swInstance)
        {
        }

        /// <summary>
        /// Starts without a native feature; the _Feature setter fills it in afterwards.
        /// </summary>
        internal UnknownFeature(SldWorks swInstance) : base(null, swInstance)
        {
        }

        /// <summary>
        /// Write-only: it only replaces the base class's _feature.
        /// </summary>
        internal SolidWorks.Interop.sldworks.Feature _Feature
        {
            set { _feature = value; }
        }
    }

    public class Extrude : Feature
    {
        internal Extrude(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance) : base(feature, swInstance)
        {
        }
    }

    public class Cut : Feature
    {
        internal Cut(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance) : base(feature, swInstance)
        {
        }
    }

    public class CutThin : Feature
    {
        internal CutThin(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance) : base(feature, swInstance)
        {
        }
    }

    public class ComponentLinearPattern : Feature
    {
        internal ComponentLinearPattern(SolidWorks.Interop.sldworks.Feature feature, SldWorks swInstance) : base(feature, swInstance)
        {
        }
    }
}
