/*
 * Extends IAuditHistoryService with one call that adds audit history details within a data
 * session.
 */
using VALNEVIK.Huxley.API.AuditHistory;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIAuditHistoryService : IAuditHistoryService
    {
        /// <summary>
        /// A correlationId Guid goes with the details. The result is a sequence of
        /// ISAPIAuditHistory, written with its namespace to pick the service-side entity type.
        /// </summary>
        IEnumerable<Huxley.Services.API.Entities.ISAPIAuditHistory> AddAuditHistoryDetails(IDataSession ds, IAuditHistoryDetails auditHistoryDetails, Guid correlationId);
    }
}
