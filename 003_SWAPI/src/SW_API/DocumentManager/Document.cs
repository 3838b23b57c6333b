/*
 * Opens a single part, assembly or drawing file through the SolidWorks Document Manager API, and
 * reads its custom properties, configurations, components and external references or saves it. The
 * constructor chooses the document type from the file extension and gets a Document Manager
 * application from a class factory. Each instance holds one open document until Dispose closes and
 * releases it. GetComponentsForConfiguration builds a full component tree by opening each
 * sub-assembly as a nested read-only Document and disposing it right away. Component reading
 * failures are wrapped in SWAPIException.
 */
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SW_API.DocumentManager
{
    /// <summary>
    /// Wrapper for SwDMDocument
    /// </summary>
    public class Document : IDisposable
    {
        /// <summary>
        /// Set once by the constructor and nulled by Dispose; every member except Dispose
        /// dereferences it without a check.
        /// </summary>
        private ISwDMDocument20 _document;

        /// <summary>
        /// Passed to the class factory on every constructor call to obtain the Document Manager
        /// application.
        /// </summary>
        private static readonly string license_key = @"YOUR_DOCUMENT_MANAGER_LICENSE_KEY";

        public string FullName
        {
            get
            {
                return _document.FullName;
            }
        }

        /// <summary>
        /// The extension test lowercases the path and checks only its end, so "Bracket.SLDPRT"
        /// opens as a part; any other ending throws SWAPIException. Every failure in the
        /// constructor is logged through SWLogger and then rethrown.
        /// </summary>
        public Document(string documentPath, bool openReadOnly)
        {
            try
            {
                SwDmDocumentType docType;
                if (documentPath.ToLower().EndsWith("sldprt"))
                {
                    docType = SwDmDocumentType.swDmDocumentPart;
                }
                else if (documentPath.ToLower().EndsWith("sldasm"))
                {
                    docType = SwDmDocumentType.swDmDocumentAssembly;
                }
                else if (documentPath.ToLower().EndsWith("slddrw"))
                {
                    docType = SwDmDocumentType.swDmDocumentDrawing;
                }
                else
                {
                    docType = SwDmDocumentType.swDmDocumentUnknown;
                    throw new SWAPIException("Invalid extension for this API!");
                }

                Type type = Type.GetTypeFromCLSID(new Guid("00AB5D8D-2B8F-416B-9761-92FACC8872BE"));
                // A new factory and application are created for each Document, including each
                // nested one opened during recursive component reads.
                SwDMClassFactory dmClassFactory = new SwDMClassFactory();
                SwDMApplication2 dmApp = dmClassFactory.GetApplication(license_key) as SwDMApplication2;
                
                SwDmDocumentOpenError nRetVal = SwDmDocumentOpenError.swDmDocumentOpenErrorNone;
                // The "as" cast yields null if opening failed. The out error code then becomes the
                // exception message, so the caller sees the name of the open-error value.
                _document = dmApp.GetDocument(documentPath, docType, openReadOnly, out nRetVal) as SwDMDocument20;
                if (_document == null)
                {
                    throw new Exception(nRetVal.ToString());
                }
            }
            catch (Exception ex)
            { 
                SWLogger.Error(ExceptionEx.FunctionFailedError, ex);
                throw (ex);
            }
        }

        public IEnumerable<string> GetCustomPropertyNames()
        {
            return _document.GetCustomPropertyNames() as IEnumerable<string>;
        }

        public string GetCustomProperty(string fieldName)
        {
            // The property's value type is read but discarded; only the text is returned.
            SwDmCustomInfoType type;
            return _document.GetCustomProperty(fieldName, out type);
        }

        /// <summary>
        /// With topLevelOnly, returns the configuration's direct components only. Otherwise, after
        /// the direct components, it appends the full recursive list of each visible, unsuppressed
        /// assembly component, read in that component's own configuration. Example: A holds
        /// sub-assembly B and part C, and B holds part D, which gives [B, C, D]. A sub-assembly
        /// used twice contributes its components twice. Errors are wrapped again at each nesting
        /// level.
        /// </summary>
        public ComponentData[] GetComponentsForConfiguration(string configurationName, bool topLevelOnly)
        {
            try
            {
                List<ComponentData> dataList = new List<ComponentData>();
                ComponentData[] components = GetComponents(configurationName);
                dataList.AddRange(components);
                if (topLevelOnly)
                {
                    return components.ToArray();
                }
                else
                {
                    foreach (ComponentData component in components)
                    {
                        if (component.DocumentType == DocumentType.Assembly && !component.IsHidden && !component.IsSuppressed)
                        {
                            string path = component.PathName;
                            // The stored reference path is tried first; if absent, a file with the
                            // same name in this document's folder is used. If neither exists, the
                            // read fails with FileNotFoundException, which is wrapped by the catch
                            // below.
                            if (!File.Exists(path))
                            {
                                string docDir = Path.GetDirectoryName(this.FullName);
                                path = Path.Combine(docDir, Path.GetFileName(path));
                                if (!File.Exists(path))
                                {
                                    throw new FileNotFoundException(string.Format("Component reference {0} does not exist! Fix SW references first!", component.PathName));
                                }
                            }
                            // The child document is closed by the using block before the next
                            // component is examined, so at most one file per nesting level is open
                            // at a time.
                            using (Document doc = new Document(path, true))
                            {
                                ComponentData[] childComponents = doc.GetComponentsForConfiguration(component.ConfigurationName, topLevelOnly);
                                dataList.AddRange(childComponents);
                            }
                        }
                    }
                }
                return dataList.ToArray();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetComponentsForConfiguration failed!", ex);
            }
        }

        /// <summary>
        /// A missing configuration or a null component array raises SWAPIException. Each result's
        /// DocumentPath is this document's path, so entries collected from nested assemblies still
        /// show which file they came from.
        /// </summary>
        public ComponentData[] GetComponents(string configurationName)
        {
            try
            {
                SwDMConfiguration14 config = _document.ConfigurationManager.GetConfigurationByName(configurationName) as SwDMConfiguration14;
                if (config == null)
                {
                    throw new SWAPIException(string.Format("Failed to retrieve configuration {0}", configurationName));
                }
                object[] components = config.GetComponents() as object[];
                if (components == null)
                {
                    throw new SWAPIException(string.Format("Failed to retrieve all components for active configuration {0}!", configurationName));
                }
                IEnumerable<SwDMComponent9> castComponents = components.Cast<SwDMComponent9>();
                // ToArray runs the Cast and Select inside the try block, so a component that is
                // not SwDMComponent9 throws InvalidCastException here and is wrapped.
                return castComponents.Select(s => new ComponentData()
                {
                    ConfigurationID = s.ConfigurationID,
                    DocumentType = (DocumentType)s.DocumentType,
                    IsVirtual = s.IsVirtual,
                    Name = s.Name2,
                    ConfigurationName = s.ConfigurationName,
                    PathName = s.PathName,
                    DocumentPath = this.FullName,
                    SelectName = s.SelectName,
                    Transform = s.Transform as double[],
                    IsSuppressed = s.IsSuppressed(),
                    IsHidden = s.IsHidden()
                }).ToArray();
            }
            catch (Exception ex)
            {
                throw new SWAPIException("GetComponents failed!", ex);
            }
        }

        /// <summary>
        /// Counts components of the active configuration by Name. For example, names bolt, bolt and
        /// nut give {bolt: 2, nut: 1}. Only what the active configuration's GetComponents returns
        /// is counted.
        /// </summary>
        public Dictionary<string, int> GetAllComponentCount()
        {
            Dictionary<string, int> representitiveCounts = new Dictionary<string, int>();
            Configuration config = GetActiveConfiguration();
            IEnumerable<Component> components = config.GetComponents();
            foreach (Component component in components)
            {
                if (representitiveCounts.Keys.Contains(component.Name))
                {
                    representitiveCounts[component.Name]++;
                }
                else
                {
                    representitiveCounts.Add(component.Name, 1);
                }
            }
            return representitiveCounts;
        }

        public ComponentData[] GetActiveConfigurationComponents()
        {
            string activeConfigName = GetActiveConfigurationName();
            return GetComponents(activeConfigName);
        }

        /// <summary>
        /// An unknown name is not detected here; the Configuration wrapper receives whatever the
        /// lookup returned, possibly null, unlike GetComponents, which throws.
        /// </summary>
        public Configuration GetConfiguration(string configurationName)
        {
            SwDMConfiguration14 config = _document.ConfigurationManager.GetConfigurationByName(configurationName) as SwDMConfiguration14;
            return new Configuration(config);
        }

        public Configuration GetActiveConfiguration()
        {
            string activeConfigName = GetActiveConfigurationName();
            SwDMConfiguration14 config = _document.ConfigurationManager.GetConfigurationByName(activeConfigName) as SwDMConfiguration14;
            return new Configuration(config);
        }

        public string GetActiveConfigurationName()
        {
            return _document.ConfigurationManager.GetActiveConfigurationName();
        }

        /// <summary>
        /// LINQ Contains with the default string comparer, so the match is exact and
        /// case-sensitive.
        /// </summary>
        public bool ContainsConfiguration(string configurationName)
        {
            string[] configurationNames = _document.ConfigurationManager.GetConfigurationNames() as string[];
            return configurationNames.Contains(configurationName);
        }

        /// <summary>
        /// Returns false at the first name not found; an empty input returns true.
        /// </summary>
        public bool ContainsAllConfigurations(IEnumerable<string> configurations)
        {
            IEnumerable<string> configurationNames = _document.ConfigurationManager.GetConfigurationNames() as IEnumerable<string>;
            foreach (string configuration in configurations)
            {
                if (!configurationNames.Contains(configuration))
                {
                    return false;
                }
            }
            return true;
        }

        public string[] GetAllConfigurationNames()
        {
            return _document.ConfigurationManager.GetConfigurationNames() as string[];
        }

        /// <summary>
        /// The "as" cast gives null if the COM result is not a string sequence.
        /// </summary>
        public IEnumerable<string> GetAllExternalReferences()
        {
            return _document.GetAllExternalReferences(null) as IEnumerable<string>;
        }

        public void ReplaceReference(string originalReference, string replacementReference)
        {
            _document.ReplaceReference(originalReference, replacementReference);
        }

        /// <summary>
        /// All search paths are added to one search option object, and the raw COM result is
        /// returned as object. Any failure, including a null searchPaths, is wrapped in
        /// SWAPIException.
        /// </summary>
        public object WhereUsed(string[] searchPaths)
        {
            try
            {
                SwDMSearchOption searchOptions = _document.Application.GetSearchOptionObject();
                foreach (string path in searchPaths)
                {
                    searchOptions.AddSearchPath(path);
                }
                return _document.WhereUsed(searchOptions);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// <summary>
        /// Save returns the raw save error value, while SaveAs reduces it to true only for
        /// swDmDocumentSaveErrorNone.
        /// </summary>
        public SwDmDocumentSaveError Save()
        {
            return _document.Save();
        }

        public bool SaveAs(string path)
        {
            SwDmDocumentSaveError result = _document.SaveAs(path);
            return result == SwDmDocumentSaveError.swDmDocumentSaveErrorNone;
        }

        /// <summary>
        /// Closes the document, releases its COM wrapper, then runs two collect-and-wait rounds so
        /// that objects freed by finalizers in the first round are collected in the second. A
        /// second Dispose does nothing because _document is null.
        /// </summary>
        public void Dispose()
        {
            if (_document != null)
            {
                _document.CloseDoc();
                Marshal.ReleaseComObject(_document);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                _document = null;
            }
        }
    }
}
