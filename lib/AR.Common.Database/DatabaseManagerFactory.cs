/*
 * Turns a connection into a database manager: a null connection throws ArgumentNullException, and
 * any other connection gives a SqlCeDatabaseManager bound to its file path.
 */
using System;
using VALNEVIK.Huxley.Services.API.Core;

namespace AR.Common.Database
{
    /// <summary>
    /// The database manager for a connection's engine.
    /// </summary>
    public static class DatabaseManagerFactory
    {
        public static DatabaseManagerBase CreateDatabaseManager(ISAPIConnection connection, IRetryDbAction retryDbAction, TimeSpan sqlTimeout)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            return new SqlCeDatabaseManager(connection.FilePath);
        }
    }
}
