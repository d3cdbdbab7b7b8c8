/*
 * SQL CE version of the local database factory, in which each method returns a new SQL CE object
 * bound to the given file path.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using AR.Common.Database;
using System.IO;

namespace VALNEVIK.Huxley.Services.Core
{
    public class SqlCeLocalDbFactory : LocalDbAbstractFactory
    {
        public override string GenerateTempFilePath()
        {
            // Path.GetRandomFileName only builds a random name, so no file exists at the returned
            // path until a caller creates one.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        public override ICompanyFileManager GetCompanyFileManager(string filePath)
        {
            return new SQLCompactCompanyFileManager(filePath);
        }

        public override IDatabaseManager GetDatabaseManager(string filePath)
        {
            return new SqlCeDatabaseManager(filePath);
        }

        public override IDbFileWrapper GetDbFileWrapper(string filePath)
        {
            return new SqlCeFileWrapper(filePath);
        }
    }
}
