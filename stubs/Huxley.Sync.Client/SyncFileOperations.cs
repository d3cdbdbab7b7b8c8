// Stand-in for the sync client library. The sync client itself cannot be had; this only answers where its folder
// is: the folder named by the HUXLEY_SYNC_FOLDER environment variable, else Huxley/Sync in the user's local
// application data. The folder is created when asked for.
using System;
using System.IO;

namespace Huxley.Sync.Client
{
    public class SyncFileOperations : ISyncFileOperations
    {
        public const string SyncFolderVariable = "HUXLEY_SYNC_FOLDER";

        public string SyncFolderAbsolutePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(SyncFolderVariable);
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Huxley", "Sync");
                }
                Directory.CreateDirectory(folder);
                return Path.GetFullPath(folder);
            }
        }
    }
}
