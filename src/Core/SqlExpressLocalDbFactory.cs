/*
 * Supplies SQL Express LocalDB implementations of the local database abstraction. Each get method
 * wraps the given file path in a new company file manager, database manager or file wrapper.
 * GenerateTempFilePath builds a random .mdf path in the user's temp folder.
 */
using AR.Common.Database;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.Services.Core
{
    public class SqlExpressLocalDbFactory : LocalDbAbstractFactory
    {
        public override string GenerateTempFilePath()
        {
            // Only the random part of the name is kept. For example, "k3x9q2ab.z1c" becomes
            // "k3x9q2ab", which gives "valnevikk3x9q2ab.mdf" in the temp directory.
            var rawFileName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());
            var fileName = $"valnevik{rawFileName}.mdf";
            // Only a path is returned; no file is created here.
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);
        }

        public override ICompanyFileManager GetCompanyFileManager(string filePath)
        {
            return new SQLExpressLocalDbCompanyFileManager(filePath);
        }

        public override IDatabaseManager GetDatabaseManager(string filePath)
        {
            return new SqlExpressLocalDbDatabaseManager(filePath);
        }

        public override IDbFileWrapper GetDbFileWrapper(string filePath)
        {
            return new SqlExpressLocalDbFileWrapper(filePath);
        }
    }
}
