/*
 * Abstract factory that supplies the temp path, database manager, company file manager and file
 * wrapper for one local database engine. Its two static methods choose between the SQL Express and
 * SQL CE factories.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using AR.Common.Database;
using System.IO;

namespace VALNEVIK.Huxley.Services.Core
{
    public abstract class LocalDbAbstractFactory
    {
        public abstract string GenerateTempFilePath();
        public abstract IDatabaseManager GetDatabaseManager(string filePath);
        public abstract ICompanyFileManager GetCompanyFileManager(string filePath);
        public abstract IDbFileWrapper GetDbFileWrapper(string filePath);

        public static LocalDbAbstractFactory CreateFrom(bool sqlExpressAllowed)
        {
            return sqlExpressAllowed ? (LocalDbAbstractFactory)new SqlExpressLocalDbFactory() : new SqlCeLocalDbFactory();
        }

        public static LocalDbAbstractFactory CreateFromFilePath(string filePath)
        {
            // The comparison is case-sensitive and includes the dot: "books.mdf" selects SQL
            // Express, while "books.MDF" or "books.sdf" falls through to SQL CE.
            return Path.GetExtension(filePath) == ".mdf" ? (LocalDbAbstractFactory)new SqlExpressLocalDbFactory() : new SqlCeLocalDbFactory();
        }
    }
}
