/*
 * Creates and reads a company file's key data. Creation refuses to run once any row exists, then
 * stores 32 random bytes as Base64 together with the local creation time and saves at once.
 * Reading returns the row with the lowest RecordID, or null before creation.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A company file's key data: made once, with the file, from random bytes.
    /// </summary>
    public class FileProfileRepository : IFileProfileRepository
    {
        /// <summary>
        /// 32 bytes encode to a 44-character Base64 string.
        /// </summary>
        private const int KeyLength = 32;

        public void CreateCompanyFileKeyData(IUnitOfWork uow)
        {
            var table = ((HuxleyDataContext)uow).GetTable<FileKeyData>();
            // Any existing row blocks creation, so calling again never replaces the key.
            if (table.Any())
            {
                throw new InvalidOperationException("The company file already has its key data");
            }
            // The bytes come from the cryptographic random generator, and the creation date is
            // local time.
            table.InsertOnSubmit(new FileKeyData
            {
                FileKeyStr = Convert.ToBase64String(RandomNumberGenerator.GetBytes(KeyLength)),
                FileCreationDate = DateTime.Now
            });
            // Submits the whole unit of work, so its other pending changes are saved as well.
            uow.SubmitChanges();
        }

        public ISAPIFileKeyData GetCompanyFileKeyData(IUnitOfWork uow)
        {
            // Ordering by RecordID makes the choice stable if more than one row exists.
            return ((HuxleyDataContext)uow).GetTable<FileKeyData>().OrderBy(k => k.RecordID).FirstOrDefault();
        }
    }
}
