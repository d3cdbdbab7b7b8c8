/*
 * Exposes user audit records through a repository taken from the company file's repository factory
 * when the service is built. GetNewItem runs the authorization check before handing out a blank
 * entry. InsertItem writes a clone of the given entry in its own summary data session and returns
 * that clone. GetLastAccessTime reads through a separate session opened with a true flag.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Security;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IUserAuditService), ProductCode.Generic, ComplianceRegion.Generic)]
    public class UserAuditService : Service, ISAPIUserAuditService
    {
        private readonly IUserAuditRepository _userAuditRepository;

        public UserAuditService(ICompanyFile cf)
            : base(cf)
        {
            // The cast assumes the repository registered for ISAPIUserAudit implements
            // IUserAuditRepository; if not, construction throws InvalidCastException.
            _userAuditRepository = (IUserAuditRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIUserAudit>();
        }

        public ISAPIUserAudit GetNewItem()
        {
            // We need to check that we have permission to access the company file
            Authorize();
            
            return _userAuditRepository.GetNewItem();
        }
        
        public ISAPIUserAudit InsertItem(ISAPIUserAudit userAuditEntry)
        {
            try
            {
                using (var outerUnitOfWork = CompanyFile.GetSummaryDataSession(false))
                {
                    // The clone, not the argument, is inserted and returned to the caller.
                    var clonedEntry = userAuditEntry.Clone();

                    _userAuditRepository.Insert(outerUnitOfWork, clonedEntry);
                    // Changes are submitted before the session is disposed at the end of the using
                    // block.
                    outerUnitOfWork.SubmitChanges();
                    return clonedEntry;
                }
            }
            catch (HuxleyApplicationException)
            {
                // Application exceptions are rethrown unchanged so they are not wrapped twice.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure becomes an UnhandledException-coded application exception,
                // with the original kept as the inner exception.
                throw new HuxleyApplicationException(ExceptionCodes.UnhandledException, exception);
            }
        }
        public DateTime GetLastAccessTime(int userId)
        {
            using (var unitOfWork = CompanyFile.GetSummaryDataSession(true))
            {
                return _userAuditRepository.GetLastAccessTime(unitOfWork, userId);
            }
        }
    }
}
