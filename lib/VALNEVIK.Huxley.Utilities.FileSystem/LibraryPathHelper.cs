using System;
using System.IO;

namespace VALNEVIK.Huxley.Utilities.FileSystem
{
    /// <summary>
    /// The library: the folder that company files are kept in, with a folder for files being upgraded. It is in
    /// the shared documents folder, or in the user's documents where the system has no shared one.
    /// </summary>
    public class LibraryPathHelper
    {
        private const string LibraryFolderName = "Huxley Library";
        private const string UpgradeFolderName = "Upgrade";

        public string LibraryRoot
        {
            get
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                if (string.IsNullOrEmpty(documents))
                {
                    documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                var root = Path.Combine(documents, LibraryFolderName);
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
