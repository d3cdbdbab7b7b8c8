/*
 * Records audit trail entries. AddAuditHistoryDetails turns each change in an audit details object
 * into one audit history record and stamps it with values shared by the whole call: correlation
 * id, creation time, resource, operation name, user and session. It inserts each record into the
 * caller's session and submits that session once. GetAllItems checks authorization and then reads
 * every record in a unit of work of its own. All methods share the repository resolved in the
 * constructor.
 */
namespace VALNEVIK.Huxley.Services.Entities
{
    using Huxley.BusinessLayer.Framework.Core;
    using Huxley.API.Core;
    using Huxley.API.AuditHistory;
    using Huxley.API.Entities;
    using Huxley.API.Configuration;
    using Huxley.API.Services.Entities;
    using Huxley.BusinessLayer.API.Repositories;
    using Huxley.BusinessLayer.Core;
    using Huxley.Services;
    using Huxley.Services.API.EntityServices;
    using Huxley.Services.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The audit history service.
    /// </summary>
    [RegisterProfiledType(typeof(IAuditHistoryService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    public class AuditHistoryService : Huxley.Services.Core.Service, Huxley.Services.API.EntityServices.ISAPIAuditHistoryService
    {
        /// <summary>
        /// Resolved once per service instance and used by every method below.
        /// </summary>
        private readonly IAuditHistoryRepository _auditHistoryRepository;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cf">Company File.</param>
        public AuditHistoryService(ICompanyFile cf)
            : base(cf)
        {
            _auditHistoryRepository = CompanyFile.RepositoryFactory.GetRepository<Huxley.Services.API.Entities.ISAPIAuditHistory>() as IAuditHistoryRepository;
        }

        /// <summary>
        /// Add audit history details.
        /// </summary>
        /// <param name="ds">The DB session.</param>
        /// <param name="auditHistoryDetails">The audit history details.</param>
        /// <param name="correlationId">The CorrelationId.</param>
        /// <returns>The Audit History instance.</returns>
        public IEnumerable<Huxley.Services.API.Entities.ISAPIAuditHistory> AddAuditHistoryDetails(
                                                             IDataSession ds, 
                                                             IAuditHistoryDetails auditHistoryDetails,
                                                             Guid correlationId)
        {
            // Keeps SubmitChanges from running when AuditChanges is empty; in that case the method
            // returns an empty list.
            var atLeastOneAdded = false;
            var resultsList = new List<Huxley.Services.API.Entities.ISAPIAuditHistory>();
            try
            {
                // Prefers the user of the login session and falls back to CurrentUser when there
                // is no session or it has no user.
                var appUser = CompanyFile.LoginSession != null && CompanyFile.LoginSession.User != null
                                  ? CompanyFile.LoginSession.User : CompanyFile.CurrentUser;

                // Without a login session, every record in this call gets Guid.Empty instead of a
                // session id.
                var sessionId = CompanyFile.LoginSession != null ? CompanyFile.LoginSession.SessionId : Guid.Empty;

                // Each change gives one record, so a details object with three changes inserts and
                // returns three records that share the same correlation id and creation time.
                foreach (var change in auditHistoryDetails.AuditChanges)
                {
                    var auditHistory = GetNewItem();

                    auditHistory.CorrelationId = correlationId;
                    auditHistory.DateCreated = auditHistoryDetails.Created;
                    auditHistory.ResourceType = change.ResourceType;
                    auditHistory.OldValue = change.OldValue;
                    auditHistory.NewValue = change.NewValue;
                    auditHistory.ResourceId = auditHistoryDetails.ResourceId;
                    auditHistory.ResourceName = auditHistoryDetails.ResourceName;
                    auditHistory.EntityType = auditHistoryDetails.EntityType;
                    // Stores the name of the enum member rather than its number; Enum.GetName
                    // gives null for a value that is not a defined member.
                    auditHistory.Operation = Enum.GetName(typeof(AuditHistoryOperationType),
                                                               auditHistoryDetails.OperationType);
                    auditHistory.Metadata = auditHistoryDetails.Metadata;
                    auditHistory.FileLevelUserName = appUser != null ? appUser.Name : null;
                    auditHistory.SessionId = sessionId;
                    auditHistory.AuthenticationUserId = CompanyFile.UserAuthenticationId;
                    // The insert only joins the caller's session; nothing is written until that
                    // session is submitted below.
                    _auditHistoryRepository.Insert((IUnitOfWork)ds, auditHistory);

                    resultsList.Add(auditHistory);
                    atLeastOneAdded = true;
                 }

                // This submits the caller's session, so any pending changes the caller has already
                // made in ds are committed along with the audit records.
                if (atLeastOneAdded)
                {
                    ((IUnitOfWork)ds).SubmitChanges();
                }

                return resultsList;
            }
            catch (Huxley.API.HuxleyApplicationException)
            {
                // Rethrown as is, so that exceptions already of this type keep their code and are
                // not wrapped twice.
                throw;
            }
            catch (Exception ex)
            {
                throw new Huxley.API.HuxleyApplicationException(Huxley.API.ExceptionCodes.Unknown, ex);
            }
        }

        /// <summary>
        /// Gets new Audit History object.
        /// </summary>
        /// <returns>A new AuditHistory instance.</returns>
        public Huxley.Services.API.Entities.ISAPIAuditHistory GetNewItem()
        {
            return _auditHistoryRepository.GetNewItem();
        }

        /// <summary>
        /// Gets all audit records.
        /// </summary>
        /// <returns>The list of audit records.</returns>
        protected internal IList<Huxley.Services.API.Entities.ISAPIAuditHistory> GetAllItems()
        {
            // The caller must be authorized before any audit record is read.
            this.Authorize();

            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList reads all rows while the unit of work is still open, because it is
                // disposed when the using block ends.
                return _auditHistoryRepository.GetAllItemsE(ds).ToList();
            }
        }
    }
}
