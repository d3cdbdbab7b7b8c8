/*
 * Reads the licence table: GetLicence returns the row with the lowest RecordID, or null when the
 * table is empty, and IsCheckOutFile is true if any row is flagged CheckedInOutReadOnly.
 */
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class LicenceRepository : RepositoryBase<Licence, ISAPILicence>, ILicenceRepository
    {
        public ISAPILicence GetLicence(IUnitOfWork uow)
        {
            return Table(uow).OrderBy(l => l.RecordID).FirstOrDefault();
        }

        public bool IsCheckOutFile(IUnitOfWork uow)
        {
            return Table(uow).Any(l => l.CheckedInOutReadOnly);
        }
    }
}
