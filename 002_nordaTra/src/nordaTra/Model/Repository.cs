/*
 * XML-serializable model in which GenericValue writes its value as an XML attribute named
 * "attribute".
 */
using System;
using System.Xml.Serialization;

namespace nordaTra.Model
{
    [Serializable]
    public class GenericValue<T>
    {
        [XmlAttribute(AttributeName = "attribute")]
        public T Value { get; set; }
    }

    [Serializable]
    public class Repository
    {
        public GenericValue<int> UniqueID { get; set; }

        public string Ident { get; set; }
    }
}
