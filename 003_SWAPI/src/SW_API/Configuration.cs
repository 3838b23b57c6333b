/*
 * Wraps one SolidWorks configuration together with the model document that owns it and the
 * application wrapper, and forwards most calls straight to the interop configuration.
 * Display-state queries go through GetDisplayStateNames, so existence checks, deletion and
 * property reads all depend on that name list and fail with SWAPIException when it cannot be read.
 * Parameter and custom-property writes go through SWExtension helpers, and any exception they
 * raise is rethrown as SWAPIException with the original kept as the inner exception. The root
 * component and the scene come back either as Component and Scene wrappers that share the same
 * application instance, or as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SW_API
{
    public class Configuration : SWObject
    {
        internal SolidWorks.Interop.sldworks.Configuration _configuration;
        /// <summary>
        /// Used only to read the document's file path when building linked custom-property values.
        /// </summary>
        private SolidWorks.Interop.sldworks.ModelDoc2 _modelDoc;
        /// <summary>
        /// Handed on to the Component and Scene wrappers created by GetRootComponent and GetScene.
        /// </summary>
        private SldWorks _swInstance;

        internal Configuration(
            SolidWorks.Interop.sldworks.Configuration configuration,
            SolidWorks.Interop.sldworks.ModelDoc2 modelDoc,
            SldWorks swInstance)
        {
            _configuration = configuration;
            _modelDoc = modelDoc;
            _swInstance = swInstance;
        }

        public string Name
        {
            get { return _configuration.Name; }
            set { _configuration.Name = value; }
        }
        public bool AddRebuildSaveMark
        {
            get { return _configuration.AddRebuildSaveMark; }
            set { _configuration.AddRebuildSaveMark = value; }
        }

        #region Display states

        public bool ApplyDisplayState(string name)
        {
            return _configuration.ApplyDisplayState(name);
        }

        public bool CreateDisplayState(string name)
        {
            return _configuration.CreateDisplayState(name);
        }

        public bool ContainsDisplayState(string name)
        {
            return GetDisplayStateNames().Contains(name);
        }

        public bool DeleteDisplayState(string name)
        {
            // Short-circuits, so a name that is not in the current list returns false without
            // asking SolidWorks to delete anything.
            return ContainsDisplayState(name) && this._configuration.DeleteDisplayState(name);
        }

        /// <summary>
        /// Get arguments of specified by name display state.
        /// Keys:
        /// 0 - ResolvedState
        /// 1 - Suppressed
        /// 2 - HiddenInDimension
        /// 3 - Material
        /// 4 - Appearance
        /// </summary>
        /// <param name="dsName">Display State name</param>
        /// <returns></returns>
        public double[] GetDisplayStateProperties(string dsName)
        {
            // An unknown name yields an empty array instead of a call into SolidWorks, so callers
            // must check the length before reading the documented positions.
            if (ContainsDisplayState(dsName))
            {
                return this._configuration.GetDisplayStateProperties(dsName);
            }
            return new double[0];
        }

        /// <summary>
        /// Get Display State arguments
        /// </summary>
        /// <returns></returns>
        public string[] GetDisplayStateNames()
        {
            // The interop call returns a plain object, and the as cast gives null if that object
            // is null or is not a sequence of strings; the exception below then also surfaces from
            // ContainsDisplayState, DeleteDisplayState and GetDisplayStateProperties.
            var a = this._configuration.GetDisplayStates() as IEnumerable<string>;
            if (a == null)
            {
                throw new SWAPIException("Failed to retrieve display state name for configuration " + this._configuration.Name);
            }
            return a.ToArray();
        }

        #endregion Display states

        #region Parameters

        public void GetParameters(out object[] keys, out object[] values)
        {
            try
            {
                object okeys = null;
                object ovalues = null;

                SWExtension.SW_GetParameters(this._configuration, out okeys, out ovalues);

                // If SolidWorks returns something other than object arrays, these casts leave keys
                // or values null instead of throwing.
                keys = okeys as object[];
                values = ovalues as object[];
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetParameters failed!", ex);
            }
        }

        /// <summary>
        /// Sets the parameter names in the array ParameterNames to the corresponding values in the array of values ParameterValues in this model.
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        public void SetParameters(string[] keys, string[] values)
        {
            try
            {
                SWExtension.SW_SetParameters(this._configuration, keys, ref values);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SetParameters failed!", ex);
            }
        }

        #endregion

        public void addMassToCustomPropertiesIfNecessary()
        {
            String modelPathName = Path.GetFileName(this._modelDoc.GetPathName());
            String value = String.Format("\"SW-Mass@@{0}@{1}\"", this._configuration.Name, modelPathName);
            this.AddCustomProperty("Masa", CustomInfoType.Text, value, CustomPropertyAddOption.OnlyIfNew);
        }

        public void addMaterialToCustomPropertiesIfNecessary()
        {
            String modelPathName = Path.GetFileName(this._modelDoc.GetPathName());
            // Same pattern as the mass link, with SW-Material in place of SW-Mass; both pass the
            // OnlyIfNew add option.
            String value = String.Format("\"SW-Material@@{0}@{1}\"", this._configuration.Name, modelPathName);
            this.AddCustomProperty("Material", CustomInfoType.Text, value, CustomPropertyAddOption.OnlyIfNew);
        }

        public Dictionary<string, object> GetAllCustomProperties()
        {
            Dictionary<string, object> props = new Dictionary<string, object>();

            Object fieldNamesObject = null;
            Object fieldTypesObject = null;
            Object valueTypeObject = null;
            Object fieldValuesObject = null;

            this._configuration.CustomPropertyManager.GetAll2(ref fieldNamesObject, ref fieldTypesObject, ref valueTypeObject, ref fieldValuesObject);


            // When no names come back the loop is skipped and an empty dictionary is returned;
            // otherwise each value is read from the values array at the same index as its name,
            // and a repeated name keeps the last value.
            var fieldNames = fieldNamesObject as IEnumerable<string> ?? new string[0];
            for (int i = 0; i < fieldNames.Count(); i++)
            {
                props[fieldNames.ElementAt(i)] = ((object[])fieldValuesObject)[i];
            }
            return props;
        }

        public void AddCustomProperty(string fieldName, CustomInfoType fieldType, string fieldValue, CustomPropertyAddOption overwrite)
        {
            try
            {
                SWExtension.SW_AddCustomProperty(this._configuration, fieldName, fieldType, fieldValue, overwrite);
            }
            catch (Exception ex)
            {
                throw new SWAPIException("SetParameters failed!", ex);
            }

        }

        /// <summary>
        /// Get root component of Configuration.
        /// </summary>
        /// <returns>
        /// Root Component object as instance of Component class.
        /// </returns>
        public Component GetRootComponent()
        {
            // A null root component is returned as null instead of being wrapped.
            var c = this._configuration.GetRootComponent3(false);
            if (c == null) return null;
            return new Component(c, this._swInstance);
        }

        public Scene GetScene()
        {
            var sc = this._configuration.GetScene();
            if(sc == null)
                return null;
            return new Scene(sc, this._swInstance);
        }
    }
}
