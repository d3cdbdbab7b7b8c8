namespace AR.Common.Database
{
    /// <summary>
    /// The local database file; a SQLite file stands in for the engine's own file format.
    /// </summary>
    public class SqlExpressLocalDbFileWrapper : SqliteFileWrapper
    {
        public SqlExpressLocalDbFileWrapper(string filePath)
            : base(filePath)
        {
        }
    }
}
