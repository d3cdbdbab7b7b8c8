/*
 * Adds one line-level query, run in the caller's data session, to the activity slip transaction
 * service and its IActivitySlipTransaction business-object base.
 */
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the activity slip transaction service.
    /// </summary>
    public interface ISAPIActivitySlipTransactionService : IActivitySlipTransactionService, ISAPIBusinessObjectService<IActivitySlipTransaction>
    {
        /// <summary>
        /// Returns the service-side ISAPIActivitySlipTransactionLine items that belong to a single
        /// activity slip id.
        /// </summary>
        IEnumerable<ISAPIActivitySlipTransactionLine> GetSlipTransactionLinesByActivitySlipId(IDataSession ds, int activitySlipId);
    }
}
