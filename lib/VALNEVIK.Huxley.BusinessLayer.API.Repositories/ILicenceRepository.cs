using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ILicenceRepository : IRepository<ISAPILicence>
    {
        /// <summary>
        /// The file's licence, or null when it has none.
        /// </summary>
        ISAPILicence GetLicence(IUnitOfWork uow);

        /// <summary>
        /// True when the file is checked in or out (its licence is marked so).
        /// </summary>
        bool IsCheckOutFile(IUnitOfWork uow);
    }
}
