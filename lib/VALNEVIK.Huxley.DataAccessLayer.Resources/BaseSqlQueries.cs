using System;
using System.Resources;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.DataAccessLayer.Resources
{
    /// <summary>
    /// SQL kept in resource files, one file per query set; the company file's database type picks the variant
    /// (all company files are SQLite here, so every type reads the same entries).
    /// </summary>
    public abstract class BaseSqlQueries
    {
        private readonly ResourceManager _resources;

        protected BaseSqlQueries(DatabaseType databaseType, string resourceName)
        {
            DatabaseType = databaseType;
            _resources = new ResourceManager(GetResourceFileBaseName(resourceName), GetType().Assembly);
        }

        public DatabaseType DatabaseType { get; }

        /// <summary>The database type of a connection class (SqlCeConnection, SqlConnection...).</summary>
        protected static DatabaseType GetTypeByConnectionName(string connectionTypeName)
        {
            if (connectionTypeName != null && connectionTypeName.StartsWith("SqlCe", StringComparison.Ordinal))
            {
                return DatabaseType.SqlCe;
            }

            return DatabaseType.SqlServer;
        }

        protected abstract string GetResourceFileBaseName(string resourceName);

        protected virtual DatabaseType GetDefaultDatabaseType()
        {
            return DatabaseType.SqlServer;
        }

        protected string GetSqlFromResourceFile(string key)
        {
            var sql = _resources.GetString(key);
            if (sql == null)
            {
                throw new InvalidOperationException("No SQL named " + key);
            }

            return sql;
        }
    }
}
