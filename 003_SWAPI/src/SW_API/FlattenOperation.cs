/*
 * Unsuppresses a part's flat-pattern features and selects them. The features come from
 * FlattenFolder when it is set, and otherwise from the FlattenFeatures list. For each feature,
 * ensureUnsuppressed selects whatever is still suppressed, and unsuppressFlattenFeature keeps
 * unsuppressing that selection and checking again until nothing is left. The whole Flatten call is
 * timed and logged at debug level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;

namespace SW_API
{
    public class FlattenOperation
    {
        ModelDocument _modelDoc;
        /// <summary>
        /// When set, this folder takes precedence over FlattenFeatures in both selecting and
        /// flattening.
        /// </summary>
        internal FlatPatternFolder FlattenFolder { get; set; }
        public List<Feature> FlattenFeatures { get; internal set; }= new List<Feature>();
        public FlattenOperation(ModelDocument modelDoc)
        {
            _modelDoc = modelDoc;
        }

        /// <summary>
        /// Clears the selection, then selects suppressed sub-features that either are sketches
        /// ("ProfileFeature") or have names starting with "Flatten" and an unsuppressed first
        /// parent, plus the flat feature itself if suppressed. Returns true only when nothing ended
        /// up selected, meaning everything relevant is unsuppressed.
        /// </summary>
        public bool ensureUnsuppressed(Feature flatFeature)
        {
            var feat = flatFeature.GetFirstSubFeature();
            _modelDoc.ClearSelection();
            while (feat != null)
            {
                bool isSketch = feat.TypeName == "ProfileFeature";
                if (((feat.Name.StartsWith("Flatten") && feat.FirstParent != null && !feat.FirstParent.IsSupressed) || isSketch) && feat.IsSuppressed())
                {
                    feat.Select(true);
                }

                feat = feat.GetNextSubFeature();
            }

            if (flatFeature.IsSuppressed())
            {
                flatFeature.Select(true);
            }

            return _modelDoc.SelectionManager.GetSelectedObjectCount(-1) == 0;
        }

        private bool unsuppressFlattenFeature(Feature flatFeature)
        {
            try
            {
                // Repeats because unsuppressing one pass can unsuppress a parent and make a child
                // eligible on the next check. The loop ends when a check selects nothing, or
                // throws when Unsuppress reports failure.
                while (!ensureUnsuppressed(flatFeature))
                {
                    if (!_modelDoc.Unsuppress())
                    {
                        throw new SWAPIException("Unsuppress failed!");
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Failures are rethrown as a plain Exception naming the feature, not as
                // SWAPIException.
                throw new Exception(String.Format("Failed to unsuppress flatten feature {0}", flatFeature.Name), e);
            }
        }

        /// <summary>
        /// Adds each flat pattern to the existing selection with the given mark. In the folder
        /// branch a failed selection throws, while in the list branch the result of Select is not
        /// checked.
        /// </summary>
        public void SelectFlatPatterns(int mark)
        {
            if (FlattenFolder != null)
            {
                var flatFeatures = (FlattenFolder.GetFlatPatterns() as object[]).Cast<SolidWorks.Interop.sldworks.Feature>();
                foreach (SolidWorks.Interop.sldworks.Feature flatFeature in flatFeatures)
                {
                    var featureId = flatFeature.GetID();
                    var select = flatFeature.Select2(true, mark);
                    if (!select)
                    {
                        throw new SWAPIException("Could not select flat pattern feature.");
                    }
                }
            }
            else
            {
                foreach (var flatFeature in FlattenFeatures)
                {
                    flatFeature.Select(true, mark);
                }
            }
        }

        public void Flatten()
        {
            using (new DurationMonitor("Flatten operation",(s) => SWLogger.Debug(s)))
            {
                if (FlattenFolder != null)
                {
                    var flatFeatures = (FlattenFolder.GetFlatPatterns() as object[]).Cast<SolidWorks.Interop.sldworks.Feature>();
                    foreach (SolidWorks.Interop.sldworks.Feature flatFeature in flatFeatures)
                    {
                        // Folder entries are raw COM features, so they are converted to the public
                        // Feature type before unsuppressing.
                        unsuppressFlattenFeature(flatFeature.ToPublic(_modelDoc.SWInstance));
                    }
                }
                else
                {
                    foreach (var flatFeature in FlattenFeatures)
                    {
                        unsuppressFlattenFeature(flatFeature);
                    }
                }
            }
        }

        public void UnFlatten()
        {
        }
    }
}
