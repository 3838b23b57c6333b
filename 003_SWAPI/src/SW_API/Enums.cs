using SolidWorks.Interop.swconst;

namespace SW_API
{
    /// <summary>
    /// Type of a custom property value (the values of swCustomInfoType_e).
    /// </summary>
    public enum CustomInfoType
    {
        Text = swCustomInfoType_e.swCustomInfoText
    }

    /// <summary>
    /// How a custom property is added (the values of swCustomPropertyAddOption_e).
    /// </summary>
    public enum CustomPropertyAddOption
    {
        OnlyIfNew = swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew
    }

    public enum DimensionType
    {
        LinearDimension,
        HorLinearDimension,
        VertLinearDimension
    }

    /// <summary>
    /// The values of swAlignDimensionType_e.
    /// </summary>
    public enum AlignDimensionType
    {
        AutoArrange = swAlignDimensionType_e.swAlignDimensionType_AutoArrange
    }

    /// <summary>
    /// The values of swCameraType_e.
    /// </summary>
    public enum CameraType
    {
    }

    /// <summary>
    /// The values of swCameraPositionType_e.
    /// </summary>
    public enum CameraPositionType
    {
    }

    /// <summary>
    /// The values of swComponentSuppressionState_e.
    /// </summary>
    public enum ComponentSuppressionState
    {
        Suppressed = swComponentSuppressionState_e.swComponentSuppressed
    }

    /// <summary>
    /// The values of swConfigurationOptions2_e.
    /// </summary>
    public enum ConfigurationOptions2
    {
    }

    public enum ConfigurationOptions
    {
        ThisConfiguration,
        AllConfigurations
    }

    public static class EnumerationMappings
    {
        public static swInConfigurationOpts_e GetInternalConfigurationOptions(ConfigurationOptions options)
        {
            return options == ConfigurationOptions.AllConfigurations
                ? swInConfigurationOpts_e.swAllConfiguration
                : swInConfigurationOpts_e.swThisConfiguration;
        }
    }
}
