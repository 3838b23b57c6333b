/*
 * Reads and writes a document's custom properties through the native manager. On write, the .NET
 * value's runtime type picks the property type code. On read, a KeyNotFoundException is raised
 * when the property is absent.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    public class CustomPropertyManager
    {
        internal SolidWorks.Interop.sldworks.CustomPropertyManager _customPropertyManager;

        public CustomPropertyManager(SolidWorks.Interop.sldworks.CustomPropertyManager customPropertyManager)
        {
            _customPropertyManager = customPropertyManager;
        }

        /// <summary>
        /// Matches the exact runtime type, so other numeric types such as int or float fall through
        /// to swCustomInfoUnknown, and a null value throws on GetType.
        /// </summary>
        swCustomInfoType_e GetValueType(object value)
        {
            if (value.GetType() == typeof(string))
            {
                return swCustomInfoType_e.swCustomInfoText;
            }
            if (value.GetType() == typeof(double))
            {
                return swCustomInfoType_e.swCustomInfoDouble;
            }
            if (value.GetType() == typeof(bool))
            {
                return swCustomInfoType_e.swCustomInfoYesOrNo;
            }
            if (value.GetType() == typeof(decimal))
            {
                return swCustomInfoType_e.swCustomInfoNumber;
            }
            if (value.GetType() == typeof(DateTime))
            {
                return swCustomInfoType_e.swCustomInfoDate;
            }

            return swCustomInfoType_e.swCustomInfoUnknown;
        }

        /// <summary>
        /// Gets the names of the custom properties.
        /// </summary>
        public string[] GetNames()
        {
            return _customPropertyManager.GetNames() as string[];
        }

        /// <summary>
        /// Gets the specified field from the custom property manager.
        /// </summary>
        /// <exception cref="KeyNotFoundException"></exception>
        public string GetValue(string field)
        {
            string valueOut;
            bool wasResolved;
            string valOutEval;
            // The value returned is the output written to the fourth argument; the third
            // argument's output and wasResolved are not used.
            swCustomInfoGetResult_e getResult = (swCustomInfoGetResult_e)_customPropertyManager.Get5(
                field,
                false,
                out valOutEval,
                out valueOut,
                out wasResolved);

            // Only NotPresent throws; any other result code returns whatever was written to
            // valueOut.
            if (getResult == swCustomInfoGetResult_e.swCustomInfoGetResult_NotPresent)
            {
                throw new KeyNotFoundException("Custom property does not exist: " + field);
            }

            return valueOut;
        }

        /// <summary>
        /// Adds or updates a custom property into the specified model document.
        /// </summary>
        public void AddOrUpdate(string fieldName, object value)
        {
            var type = GetValueType(value);
            // Booleans are sent as the text Yes or No to match the YesOrNo type, and everything
            // else via ToString. Delete-and-add replaces any existing property of the same name.
            // Example: AddOrUpdate("Rev", 2.5) sends type Double with the text "2.5" formatted
            // under the current culture.
            _customPropertyManager.Add3(fieldName, (int)type, value is bool yes ? (yes ? "Yes" : "No") : value.ToString(), (int)swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd);
        }
    }
}
