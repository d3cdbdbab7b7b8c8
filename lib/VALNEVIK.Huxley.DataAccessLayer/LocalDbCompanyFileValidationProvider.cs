using System;
using System.IO;
using System.Text;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// Checks that a path holds a local company file that this application can open: a database file of
    /// the engine it runs on (SQL Express files only where they are allowed).
    /// </summary>
    public static class LocalDbCompanyFileValidationProvider
    {
        private static readonly byte[] SqliteHeader = Encoding.ASCII.GetBytes("SQLite format 3\0");

        public static void ValidateCfConnection(string companyFilePath, bool sqlExpressAllowed)
        {
            if (!File.Exists(companyFilePath))
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileDoesNotExist);
            }
            if (Path.GetExtension(companyFilePath) == ".mdf" && !sqlExpressAllowed)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidCompanyFile, "SQL Express company files are not allowed");
            }
            var header = new byte[SqliteHeader.Length];
            using (var stream = new FileStream(companyFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                if (stream.Read(header, 0, header.Length) != header.Length || !header.AsSpan().SequenceEqual(SqliteHeader))
                {
                    throw new HuxleyApplicationException(ExceptionCodes.InvalidCompanyFile, companyFilePath + " is not a company file");
                }
            }
        }
    }
}
