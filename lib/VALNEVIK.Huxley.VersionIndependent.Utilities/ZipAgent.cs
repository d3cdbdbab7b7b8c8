using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities
{
    /// <summary>
    /// Packs files into a zip archive, each under its own file name.
    /// </summary>
    public class ZipAgent
    {
        public List<string> FileNames { get; } = new List<string>();

        public void Zip(string zipFileName)
        {
            using (var archive = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
            {
                foreach (var file in FileNames)
                {
                    archive.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
        }
    }
}
