using System.IO;
using System.Linq;

namespace VALNEVIK.Huxley.DataAccessLayer.Utilities
{
    /// <summary>
    /// Reads the text files embedded in the product assembly (data that a new or upgraded company file is loaded with).
    /// </summary>
    public static class DbScriptsUtil
    {
        /// <summary>
        /// The text of the embedded resource whose name ends with the given file name, or null when there is none.
        /// </summary>
        public static string GetEmbeddedResource(string fileName)
        {
            var assembly = typeof(DbScriptsUtil).Assembly;
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == fileName || n.EndsWith("." + fileName));
            if (name == null)
            {
                return null;
            }
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
