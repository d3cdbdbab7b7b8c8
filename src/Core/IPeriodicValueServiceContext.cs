/*
 * Gives periodic value services the repository and company file they read through.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    public interface IPeriodicValueServiceContext
    {
        IRepositoryBase Repository { get; }
        ISAPICompanyFile CompanyFile { get; }      
    }
}
