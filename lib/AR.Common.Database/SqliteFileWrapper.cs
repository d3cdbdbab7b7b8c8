using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace AR.Common.Database
{
    /// <summary>
    /// A company file's database file: a SQLite database at a path.
    /// </summary>
    public class SqliteFileWrapper : IDbFileWrapper
    {
        public SqliteFileWrapper(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public DbConnection GetDbConnection()
        {
            return new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FilePath, Pooling = false }.ToString());
        }
    }
}
