/*
 * Picks the company file manager for a database engine, together with the file it works on. The
 * path comes from the database manager when it is a SqlCe or LocalDb manager, and from the new
 * file's settings otherwise.
 */
using System;
using AR.Common.Database;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// The company file manager for a database engine and the file that a new company file is made in.
    /// </summary>
    public static class CompanyFileManagerFactory
    {
        public static ICompanyFileManager CreateCompanyFileManager(DatabaseType databaseType, INewCompanyFileSettings settings, IDatabaseManager databaseManager)
        {
            // A SqlCe or LocalDb manager's path wins over settings.DatabaseFileName. With any
            // other manager, or a null one, both casts give null and the settings name is used.
            var filePath = (databaseManager as SqlCeDatabaseManager)?.FilePath
                ?? (databaseManager as SqlExpressLocalDbDatabaseManager)?.FilePath
                ?? settings.DatabaseFileName;
            switch (databaseType)
            {
                case DatabaseType.SqlExpressLocalDb:
                    return new SQLExpressLocalDbCompanyFileManager(filePath);
                case DatabaseType.SqlCe:
                    return new SQLCompactCompanyFileManager(filePath);
                default:
                    // Only SqlExpressLocalDb and SqlCe have a manager; any other type, SqlServer
                    // included, throws.
                    throw new NotSupportedException("No company file manager for " + databaseType);
            }
        }
    }
}
