/*
 * Wraps a SolidWorks dimension-pattern feature-data object and forwards each call to it,
 * translating this library's ModelDocument and Component wrappers into their underlying interop
 * objects. Instances and controlling dimensions are addressed by index on this side, and the
 * wrapper turns them into the names the interop lookups expect. AccessSelections opens the
 * feature's selections in the context of a top document and optional component, and
 * ReleaseSelectionAccess closes them. Edits report failure through a bool result, except deletion,
 * which throws.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
	public class DimPatternFeatureData
    {
        /// <summary>
        /// Stays null when built with the public constructor; every member except IsValid
        /// dereferences it, so calling them on such an object throws NullReferenceException.
        /// </summary>
        internal SolidWorks.Interop.sldworks.DimPatternFeatureData _data = null;
        //=========================================================================
        // definitions
        //=========================================================================
        public DimPatternFeatureData() { }
        internal DimPatternFeatureData(SolidWorks.Interop.sldworks.DimPatternFeatureData data)
        {
            _data = data;
        }

        //=========================================================================
        // properties
        //=========================================================================
        public int ControllingDimensionCount { get { return _data.GetControllingDimensionCount(); } }

        //=========================================================================
        // methods
        //=========================================================================
        public string GetControllingDimensionName(int controllingDimIndex)
        {
            return _data.GetControllingDimensionName(controllingDimIndex);
        }

        public bool IsValid()
        {
            return _data != null;
        }

        public bool AccessSelections(ModelDocument topDoc, Component comp)
        {
            // A null component is passed through as null, while topDoc must be non-null because
            // its inner document is read directly.
            return _data.AccessSelections(topDoc._modelDoc, comp != null ? comp._component : null);
        }
        public void ReleaseSelectionAccess()
        {
            _data.ReleaseSelectionAccess();
        }

        public string GetName(int ix)
        {
            return _data.GetInstanceNameByIndex(ix);
        }
        public string GetDimName(int ix, int cdix)
        {
            // The interop lookup takes names rather than indices, so both indices are resolved
            // first, e.g. instance index 2 and dimension index 0 each become their name.
            var instanceName = GetName(ix);
            var dimensionName = GetControllingDimensionName(cdix);
            return _data.GetInstanceDimensionName(instanceName, dimensionName);
        }
        public int Count { get { return _data.GetInstanceCount(); } }

        public bool AddInstance(string controllingdimension, double value)
        {
            bool result = _data.AddInstanceAt(false, -1);
            // Count is read after the add, so with 3 instances before it returns 4 and the value
            // is written to index 3.
            var ix = Count - 1;
            if (result)
                _data.SetInstanceDimensionValue(ix, controllingdimension, value);
            return result;
        }
        public bool AddDimension(string controllingDimension, ModelDocument modelDoc)
        {
            // AddDimension takes no name, so the dimension to add is given by selecting it in the
            // model beforehand.
            modelDoc.SelectDisplayDimension(controllingDimension, false);
            return _data.AddDimension();
        }
        public bool DeleteDimension(string controllingDimension)
        {
            return _data.DeleteDimension(controllingDimension);
        }
        public void DeleteInstance(int ix)
        {
            bool result = _data.DeleteInstanceAt(ix);
            // Failure is surfaced as an exception naming the failed index rather than a returned
            // bool.
            if (!result) throw new Exception(string.Format("Failed to delete instance {0} in dim pattern!", ix));
        }

        public void SaveToExcel(string path)
        {
            _data.ExportToExcel(path, true);
        }
        public void ReadFromExcel(string path)
        {
            _data.ImportFromExcel(path);
        }
    }

}
