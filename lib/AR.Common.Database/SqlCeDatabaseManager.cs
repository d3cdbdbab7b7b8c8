namespace AR.Common.Database
{
    /// <summary>
    /// Connections to a local company file (SQLite stands in for the engine).
    /// </summary>
    public class SqlCeDatabaseManager : DatabaseManagerBase
    {
        public SqlCeDatabaseManager(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
