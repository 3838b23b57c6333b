/*
 * Wraps a document's native configuration manager together with the wrapper of that document. The
 * document's native model and SolidWorks instance are passed to each Configuration built here.
 * Reading and adding configurations go straight to the native manager.
 */
namespace SW_API
{
    /// <summary>
    /// Gives access to the configurations of a document.
    /// </summary>
    public class ConfigurationManager : SWObject
    {
        internal SolidWorks.Interop.sldworks.ConfigurationManager _configurationManager;
        private ModelDocument _document;

        internal ConfigurationManager(SolidWorks.Interop.sldworks.ConfigurationManager configurationManager, ModelDocument document)
        {
            _configurationManager = configurationManager;
            _document = document;
        }

        /// <summary>
        /// Builds a new wrapper on every read, so it reflects whichever configuration is active at
        /// that moment.
        /// </summary>
        public Configuration ActiveConfiguration => new Configuration(_configurationManager.ActiveConfiguration, _document._modelDoc, _document.SWInstance);

        public bool SetConfigurationParameters(string configurationName, string[] keys, string[] values)
        {
            // The native call takes the arrays by ref as object, so they are boxed into locals
            // first.
            object objKeys = keys;
            object objValues = values;
            return _configurationManager.SW_SetConfigurationParams(configurationName, ref objKeys, ref objValues);
        }

        public void GetConfigurationParameters(string configurationName, out string[] keys, out string[] values)
        {
            _configurationManager.SW_GetConfigurationParams(configurationName, out keys, out values);
        }

        public Configuration AddConfiguration(string name, string comment, string alternateName, ConfigurationOptions2 options, string parentConfigName, string description)
        {
            // The options enum is passed as its int value; a null result means the configuration
            // was not added, and the method throws with its name.
            var configuration = _configurationManager.SW_AddConfiguration(name, comment, alternateName, (int)options, parentConfigName, description);
            if (configuration == null)
            {
                throw new SWAPIException($"Failed to add configuration {name}!");
            }
            return new Configuration(configuration, _document._modelDoc, _document.SWInstance);
        }
    }
}
