/*
 * Declares a contract, not built on IRepository, to create and read a company file's key data in a
 * unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// A company file's key data.
    /// </summary>
    public interface IFileProfileRepository
    {
        void CreateCompanyFileKeyData(IUnitOfWork uow);

        ISAPIFileKeyData GetCompanyFileKeyData(IUnitOfWork uow);
    }
}
