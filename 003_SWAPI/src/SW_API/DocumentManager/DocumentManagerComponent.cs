/*
 * Gives read access to one assembly component seen through the SolidWorks Document Manager, plus a
 * pass-through Replace. Every member of Component forwards directly to the wrapped SwDMComponent9
 * and keeps no state of its own. ComponentData is a separate, settable holder for similar fields,
 * with no link to a live component.
 */
using System;

namespace SW_API.DocumentManager
{
    public class Component
    {
        SolidWorks.Interop.swdocumentmgr.SwDMComponent9 _component;
        internal Component(SolidWorks.Interop.swdocumentmgr.SwDMComponent9 component)
        {
            _component = component;
        }
        public int ConfigurationID { get { return _component.ConfigurationID; } }
        public string ConfigurationName { get { return _component.ConfigurationName; } }
        /// <summary>
        /// The Document Manager returns a plain integer, which is cast straight into DocumentType,
        /// so the two numberings must match.
        /// </summary>
        public DocumentType DocumentType { get { return (DocumentType)_component.DocumentType; } }
        public int ExcludeFromBOM { get { return _component.ExcludeFromBOM; } }
        public bool IsVirtual { get { return _component.IsVirtual; } }
        /// <summary>
        /// Name comes from Name2, not from a property called Name.
        /// </summary>
        public string Name { get { return _component.Name2; } }
        public string PathName { get { return _component.PathName; } }
        public string SelectName { get { return _component.SelectName; } }
        /// <summary>
        /// If the returned object is not a double array, the `as` cast yields null instead of
        /// throwing.
        /// </summary>
        public double[] Transform { get { return _component.Transform as double[]; } }
        public int GetID()
        {
            return _component.GetID();
        }
        public bool IsEnvelope()
        {
            return _component.IsEnvelope();
        }
        public bool IsHidden()
        {
            return _component.IsHidden();
        }
        public bool IsSuppressed()
        {
            return _component.IsSuppressed();
        }
        /// <summary>
        /// Forwards to the Document Manager and returns its success flag unchanged.
        /// </summary>
        public bool Replace(string fileName, string configurationName, bool reattachMates)
        {
            return _component.Replace(fileName, configurationName, reattachMates);
        }

    }
    /// <summary>
    /// Only plain auto-properties; nothing here fills it. DocumentPath has no counterpart on
    /// Component, and there is no ExcludeFromBOM.
    /// </summary>
    public class ComponentData
    {
        public string DocumentPath { get; set; }
        public DocumentType DocumentType { get; set; }
        public int ConfigurationID { get; set; }
        public string ConfigurationName { get; set; }
        public bool IsVirtual { get; set; }
        public bool IsSuppressed { get; set; }
        public bool IsHidden { get; set; }
        public string Name { get; set; }
        public string PathName { get; set; }
        public string SelectName { get; set; }
        public double[] Transform { get; set; }
    }
}
