/*
 * Wraps a SolidWorks Document Manager configuration object, held in one private field, so callers
 * read its properties and query its components and custom properties through this class. Each
 * property getter forwards straight to the wrapped object. The custom-property methods convert the
 * interop type value to CustomInfoType by a cast. They also rethrow any failure as a
 * SWAPIException that carries FunctionFailedError and the original exception. The constructor is
 * internal, so only code in this assembly creates instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SW_API.DocumentManager
{
    public class Configuration
    {
        /// <summary>
        /// The wrapped interop object is set once by the constructor and never null-checked, so a
        /// null passed in surfaces only when a member is first used.
        /// </summary>
        private SolidWorks.Interop.swdocumentmgr.SwDMConfiguration14 _configuration;

        internal Configuration(SolidWorks.Interop.swdocumentmgr.SwDMConfiguration14 configuration)
        {
            this._configuration = configuration;
        }

        public string AlternateName
        {
            get
            {
                // Reads the interop member AlternateName2 rather than AlternateName; Comment and
                // Name likewise read the numbered members Comment2 and Name2.
                return _configuration.AlternateName2;
            }
        }

        public int BOMPartNoSource
        {
            get
            {
                return _configuration.BOMPartNoSource;
            }
        }

        public string Comment
        {
            get
            {
                return _configuration.Comment2;
            }
        }

        public bool Delete
        {
            get
            {
                return _configuration.Delete;
            }
        }

        public string Description
        {
            get
            {
                return _configuration.Description;
            }
        }

        public string Name
        {
            get
            {
                return _configuration.Name2;
            }
        }

        public string PartitionStreamName
        {
            get
            {
                return _configuration.PartitionStreamName;
            }
        }

        public string PreviewPNGStreamName
        {
            get
            {
                return _configuration.PreviewPNGStreamName;
            }
        }

        public string PreviewStreamName
        {
            get
            {
                return _configuration.PreviewStreamName;
            }
        }

        public int ShowChildComponentsInBOM
        {
            get
            {
                return _configuration.ShowChildComponentsInBOM;
            }
        }

        public string StreamName
        {
            get
            {
                return _configuration.StreamName;
            }
        }

        /// <summary>
        /// The lower-case name matches the interop member, and the raw int is returned unchanged.
        /// </summary>
        public int type
        {
            get
            {
                return _configuration.type;
            }
        }

        public IEnumerable<Component> GetComponents()
        {
            // The interop call returns an object array, and each element is cast to
            // SwDMComponent9. Because Cast and Select are deferred, a new Component wrapper is
            // built for each element every time the result is enumerated, and a failed element
            // cast shows up only during enumeration.
            var collection = _configuration.GetComponents() as object[];
            var components = collection.Cast<SolidWorks.Interop.swdocumentmgr.SwDMComponent9>();
            return components.Select(c => new Component(c));
        }

        public string GetCustomPropertyValue(string fieldName)
        {
            // This local only satisfies the out parameter of the overload below, so the type is
            // discarded and any failure still arrives as a SWAPIException.
            CustomInfoType type;
            return GetCustomPropertyValue(fieldName, out type);
        }

        public string GetCustomPropertyValue(string fieldName, out CustomInfoType type)
        {
            try
            {
                SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType dmType;
                string linkedTo;
                // linkedTo is requested only because GetCustomPropertyValues requires it and is
                // then dropped; the three-out overload further down returns it to the caller.
                var toReturn = _configuration.GetCustomPropertyValues(fieldName, out dmType, out linkedTo);
                // If the interop call throws, the cast and return are skipped and the caller gets
                // a SWAPIException instead of a value.
                type = (CustomInfoType)dmType;
                return toReturn;
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so callers catch one
                // exception type from each custom-property method and still see the cause.
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public string GetCustomProperty(string fieldName, out CustomInfoType type)
        {
            try
            {
                SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType dmType;
                var toReturn = _configuration.GetCustomProperty(fieldName, out dmType);
                type = (CustomInfoType)dmType;
                return toReturn;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public string GetCustomPropertyPreface(string fieldName, out CustomInfoType type)
        {
            try
            {
                SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType dmType;
                // Despite the method name, this calls the interop GetCustomProperty2; otherwise it
                // behaves like GetCustomProperty above.
                var toReturn = _configuration.GetCustomProperty2(fieldName, out dmType);
                type = (CustomInfoType)dmType;
                return toReturn;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public string GetCustomPropertyValue(string customProperty, out CustomInfoType type, out string linkedTo)
        {
            try
            {
                SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType dmType;
                var toReturn = _configuration.GetCustomPropertyValues(customProperty, out dmType, out linkedTo);
                type = (CustomInfoType)dmType;
                return toReturn;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Plain holder for one custom property's name, type, link and value as filled in by
        /// GetAllCustomPropertyNamesAndValues; ToString returns Name alone.
        /// </summary>
        public class CustomPropertyInfo
        {
            public string Name { get; set; }
            public CustomInfoType Type { get; set; }
            public string LinkedTo { get; set; }
            public string Value { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        public IEnumerable<CustomPropertyInfo> GetAllCustomPropertyNamesAndValues()
        {
            try
            {
                object customPropertyNames, customPropertyTypes, customPropertyLinkedTo, customPropertyValues;
                // The interop call returns four parallel arrays as plain objects through out
                // parameters, and element i of each array describes the same property.
                _configuration.GetAllCustomPropertyNamesAndValues(out customPropertyNames, out customPropertyTypes, out customPropertyLinkedTo, out customPropertyValues);
                var name = customPropertyNames as IEnumerable<string>;
                var type = customPropertyTypes as IEnumerable<SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType>;
                var linkedTo = customPropertyLinkedTo as IEnumerable<string>;
                var value = customPropertyValues as IEnumerable<string>;
                var toreturn = new List<CustomPropertyInfo>();
                // The names sequence decides the count, and ElementAt(i) takes the matching item
                // from each sequence. For example, three names build three entries from indices 0,
                // 1 and 2.
                for (int i = 0; i < name.Count(); i++)
                {
                    toreturn.Add(new CustomPropertyInfo()
                    {
                        Name = name.ElementAt(i),
                        Type = (CustomInfoType)type.ElementAt(i),
                        LinkedTo = linkedTo.ElementAt(i),
                        Value = value.ElementAt(i)
                    });
                }

                // The result is returned as a fully built list, so unlike GetComponents nothing is
                // deferred and any failure is raised inside this try.
                return toreturn;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public IEnumerable<string> GetCustomPropertyNames()
        {
            try
            {
                // The result is converted with as, so the method returns null rather than throwing
                // when the interop value is not an IEnumerable<string>.
                return _configuration.GetCustomPropertyNames() as IEnumerable<string>;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

    }
}
