// Stand-in for SolidWorks (a CAD system that can't run here): document extension (save as, preferences, properties, rebuild).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SolidWorks.Interop.swcommands;
using SolidWorks.Interop.swconst;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace SolidWorks.Interop.sldworks
{
    public partial class ModelDocExtension
    {
        internal readonly ModelDoc2 Doc;
        readonly Dictionary<Tuple<int, int>, bool> _toggles = new Dictionary<Tuple<int, int>, bool>();
        internal bool FeatureManagerHidden;

        internal ModelDocExtension(ModelDoc2 doc) { Doc = doc; }

        partial void Export(string file, ref bool done);

        /// <summary>Document files (.SLDPRT/.SLDASM/.SLDDRW) are written as the stand-in's XML, images as a blank picture; other formats by the model/drawing parts.</summary>
        public bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings)
        {
            string ext = Path.GetExtension(Name).ToLowerInvariant();
            bool done = false;
            Doc.Raise("FileSaveAsNotify2", Name);
            if (ext == ".sldprt" || ext == ".sldasm" || ext == ".slddrw")
            {
                Doc.Write(Name);
                if ((Options & (int)swSaveAsOptions_e.swSaveAsOptions_Copy) == 0)
                {
                    Doc.SetPath(Path.GetFullPath(Name));
                    Doc.Saved();
                }
                done = true;
            }
            else if (ext == ".jpg" || ext == ".png" || ext == ".bmp")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Name)));
                using (var image = new Bitmap(320, 240))
                    image.Save(Name, ext == ".jpg" ? ImageFormat.Jpeg : ext == ".png" ? ImageFormat.Png : ImageFormat.Bmp);
                done = true;
            }
            else
                Export(Name, ref done);
            if (!done)
                Errors = (int)swFileSaveError_e.swGenericSaveError;
            else
                Doc.Raise("FileSavePostNotify", (int)swFileSaveTypes_e.swFileSaveAs, Name);
            return done;
        }

        /// <summary>
        /// Writes the whole document as it stands, unlike SolidWorks, which first removes features
        /// to make a defeatured copy.
        /// </summary>
        public bool SaveDeFeaturedFile(string FileName)
        {
            Doc.Write(FileName);
            return true;
        }

        public CustomPropertyManager get_CustomPropertyManager(string ConfigName) =>
            ConfigName == "" ? Doc.Properties : Doc.GetConfigurationByName(ConfigName)?.CustomPropertyManager;

        public Indexed<string, CustomPropertyManager> CustomPropertyManager => new Indexed<string, CustomPropertyManager>(get_CustomPropertyManager);

        public object CreateMassProperty() => new MassProperty(Doc);

        public int NeedsRebuild2 => (int)(Doc.NeedsRebuild ? swModelRebuildStatus_e.swModelRebuildStatus_NonFrozenFeatureNeedsRebuild : swModelRebuildStatus_e.swModelRebuildStatus_FullyRebuilt);

        public bool ForceRebuildAll() => Doc.EditRebuild3();

        public bool HideFeatureManager(bool Hide)
        {
            FeatureManagerHidden = Hide;
            return true;
        }

        public bool RunCommand(int CommandID, string NewTitle)
        {
            // Only the FeatureManager toggle command is handled. Any other command ID gives false,
            // unlike SolidWorks, which runs it.
            if (CommandID != (int)swCommands_e.swCommands_Toggle_Featuremanager)
                return false;
            FeatureManagerHidden = !FeatureManagerHidden;
            return true;
        }

        /// <summary>The title of the open PropertyManager page; this host opens none.</summary>
        public string GetActivePropertyManagerPage() => "";

        public bool GetUserPreferenceToggle(int UserPreferenceValue, int UserPreferenceOption) =>
            _toggles.TryGetValue(Tuple.Create(UserPreferenceValue, UserPreferenceOption), out bool v) && v;

        public bool SetUserPreferenceToggle(int UserPreferenceValue, int UserPreferenceOption, bool Value)
        {
            _toggles[Tuple.Create(UserPreferenceValue, UserPreferenceOption)] = Value;
            return true;
        }


        /// <summary>
        /// The value is ignored and true is returned, unlike SolidWorks, where the preference is
        /// set.
        /// </summary>
        public bool SetUserPreferenceDouble(int UserPreferenceValue, int UserPreferenceOption, double Value) => true;
    }

    /// <summary>A property read with an argument, like COM's indexed properties (e.g. Extension.CustomPropertyManager[""]).</summary>
    public class Indexed<TKey, TValue>
    {
        readonly Func<TKey, TValue> _get;

        public Indexed(Func<TKey, TValue> get) { _get = get; }

        public TValue this[TKey key] => _get(key);
    }
}
