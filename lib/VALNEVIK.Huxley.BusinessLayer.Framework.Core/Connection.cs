using System.Data.Common;
using Microsoft.Data.Sqlite;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// A local company file: a SQLite database at a path, opened once and shared by every unit of work on it.
    /// </summary>
    public class Connection : ISAPIConnection
    {
        private SqliteConnection _dbConnection;

        public Connection(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public DbConnection DbConnection
        {
            get
            {
                if (_dbConnection == null)
                {
                    _dbConnection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FilePath, Pooling = false }.ToString());
                    _dbConnection.Open();
                }
                return _dbConnection;
            }
        }

        public DbTransaction CurrentTransaction { get; set; }

        public DatabaseType DatabaseType => DatabaseType.SqlCe;

        public void Close()
        {
            _dbConnection?.Dispose();
            _dbConnection = null;
        }
    }
}
