using System;
using System.IO;

namespace VALNEVIK.Huxley.Utilities.FileSystem
{
    /// <summary>
    /// The library: the folder that company files are kept in, with a folder for files being upgraded.
    /// </summary>
    public class LibraryPathHelper
    {
        private const string LibraryFolderName = "Huxley Library";
        private const string UpgradeFolderName = "Upgrade";

        public string LibraryRoot
        {
            get
            {
                var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), LibraryFolderName);
                Directory.CreateDirectory(root);
                return root;
            }
        }

        public string UpgradeFolderAbsolutePath
        {
            get
            {
                var folder = Path.Combine(LibraryRoot, UpgradeFolderName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
