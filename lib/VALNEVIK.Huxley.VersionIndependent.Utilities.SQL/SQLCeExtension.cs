using System;
using System.IO;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.SQL
{
    /// <summary>
    /// The local database engine's file operations. Company files are SQLite files, which have no older
    /// engine format: none needs converting, and one that is asked to be brought to the current format
    /// already is.
    /// </summary>
    public static class SQLCeExtension
    {
        public static T Execute<T>(string operation, string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("No company file at " + filePath, filePath);
            }
            switch (operation)
            {
                case "IsUpgradeRequired":
                    return (T)(object)false;
                case "EnsureVersion40ByFilePath":
                    return default(T);
                default:
                    throw new NotSupportedException("Unknown database file operation " + operation);
            }
        }
    }
}
