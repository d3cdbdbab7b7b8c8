namespace AR.Common.Database
{
    /// <summary>
    /// The local database file; a SQLite file stands in for the engine's own file format.
    /// </summary>
    public class SqlCeFileWrapper : SqliteFileWrapper
    {
        public SqlCeFileWrapper(string filePath)
            : base(filePath)
        {
        }
    }
}
