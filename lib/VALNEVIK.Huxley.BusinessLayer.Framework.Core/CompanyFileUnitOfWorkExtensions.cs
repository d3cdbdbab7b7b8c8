using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// Some services name the read-only flag of GetNewUnitOfWork "isReadOnly"; the compiler reaches these
    /// only when the company file's own method does not take the call as written.
    /// </summary>
    public static class CompanyFileUnitOfWorkExtensions
    {
        public static IUnitOfWork GetNewUnitOfWork(this ISAPICompanyFile companyFile, bool isReadOnly)
        {
            return companyFile.GetNewUnitOfWork(readOnly: isReadOnly);
        }
    }
}
