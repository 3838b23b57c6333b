/*
 * Maps a list of Repository objects to and from an XML document with root element Object, using
 * XmlSerializer. The list constructor gives IDs to the list wrapper and to every repository before
 * it builds the tree. loadFromFile reads a file back into the same shape, and saveToFile writes
 * the current object over a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace nordaTra.Model
{
    [Serializable]
    [XmlRoot(ElementName = "Object")]
    public class RepositoryXml
    {
        [XmlElement]
        public GenericValue<string> Version { get; set; } = new GenericValue<string>
        {
            Value = "111"
        };

        [XmlElement]
        public GenericValue<string> Generator { get; set; } = new GenericValue<string>()
        {
            Value = "OpenSceneGraph 3.3.1"
        };

        [XmlElement("cwNetwork--RepositoryList_")]
        public RepositoryList Repositories { get; set; } = new RepositoryList();

        public RepositoryXml()
        {
        }

        /// <summary>
        /// IDs start at 2 because the wrapper below takes 1, so three repositories get 2, 3 and 4.
        /// The passed objects are changed in place, and the same list instance is stored.
        /// </summary>
        public RepositoryXml(List<Repository> repositories)
        {
            int id = 2;
            foreach (var repo in repositories)
                repo.UniqueID = new GenericValue<int>
                {
                    Value = id++
                };

            this.Repositories = new RepositoryList()
            {
                UniqueID = new GenericValue<int>
                {
                    Value = 1
                },
                List = new RepositoryInternalList
                {
                    Repositories = repositories
                }
            };
        }

        public static RepositoryXml loadFromFile(string filePath)
        {
            var serializer = new XmlSerializer(typeof(RepositoryXml));
            using (StreamReader reader = new StreamReader(filePath))
            {
                // The as cast gives null instead of throwing when the root type differs, but
                // malformed XML still throws.
                return serializer.Deserialize(reader) as RepositoryXml;
            }
        }

        public void saveToFile(string filePath)
        {
            var serializer = new XmlSerializer(typeof(RepositoryXml));
            // Passing false overwrites an existing file instead of appending to it.
            using (StreamWriter writer = new StreamWriter(filePath, false))
            {
                serializer.Serialize(writer, this);
            }
        }
    }

    [XmlRoot("List")]
    public class RepositoryInternalList
    {
        [XmlAttribute(AttributeName="attribute")]
        public int Size
        {
            // The count comes from the list, or 0 when the list is null. The empty setter lets the
            // attribute be read without overriding the real count.
            get => this.Repositories?.Count ?? 0;
            set
            {
            }
        }

        /// <summary>
        /// Each item is written as a sibling element with this name, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName="cwNetwork--RepositoryGit_")]
        public List<Repository> Repositories { get; set; } = new List<Repository>();
    }

    [XmlRoot("cwNetwork--RepositoryList_")]
    public class RepositoryList
    {
        public GenericValue<int> UniqueID { get; set; }

        public RepositoryInternalList List { get; set; }=new RepositoryInternalList();
    }
}
