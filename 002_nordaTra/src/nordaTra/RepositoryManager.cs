/*
 * Reads a repository XML file and returns the first repository whose Ident contains the given
 * text.
 */
using nordaTra.Model;
using System.IO;
using System.Xml.Serialization;

namespace nordaTra
{
    /// <summary>
    /// The Loading of the RepositoryXml content.
    /// </summary>
    public static class RepositoryManager
    {
        public static Repository GetRepositoryByIdent(string xmlPath, string identContains)
        {
            var serializer = new XmlSerializer(typeof(RepositoryXml));
            using (StreamReader reader = new StreamReader(xmlPath))
            {
                var repoXml = (serializer.Deserialize(reader) as RepositoryXml);
                // Returns null if any level is null or nothing matches. Contains is
                // case-sensitive, so "core" matches "libcore" but not "Core".
                return repoXml?.Repositories?.List?.Repositories?.Find(r => r.Ident.Contains(identContains));
            }
        }
    }
}
