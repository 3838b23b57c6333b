/*
 * Holds the add-in's user-scoped string settings in one shared, synchronized instance; each
 * property reads and writes the base class's value store by its own name. Changed values persist
 * only once Save is called.
 */
namespace galtaNo.Properties
{
    /// <summary>
    /// User settings of the add-in (as Settings.Designer.cs generates them).
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that its reads and writes are thread-safe, and
        /// Default hands out this single object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrVersion
        {
            get { return ((string)(this["CurrVersion"])); }
            set { this["CurrVersion"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SWSerial
        {
            get { return ((string)(this["SWSerial"])); }
            set { this["SWSerial"] = value; }
        }

        /// <summary>
        /// This default deserializes through BarcodeSettings.fromXml to an object whose Rules list
        /// is empty, so the barcode form opens with no rules.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<BarcodeSettings />")]
        public string BarcodeSettings
        {
            get { return ((string)(this["BarcodeSettings"])); }
            set { this["BarcodeSettings"] = value; }
        }
    }
}
