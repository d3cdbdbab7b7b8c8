/*
 * Extends the activity transaction service with a history update, a lookup by event and an
 * activity reference check. Each takes the caller's IDataSession.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the ActivityTransaction service.
    /// </summary>
    public interface ISAPIActivityTransactionService : IIntActivityTransactionService, ISAPIBusinessObjectService<IActivityTransaction>
    {
        /// <summary>
        /// Takes the item and a separate Id, plus an isReversal flag that the caller sets when the
        /// update is for a reversal.
        /// </summary>
        void UpdateHistory(IDataSession ds, IActivityTransaction item, int Id, bool isReversal);

        IEnumerable<ISAPIActivityTransaction> GetTransactionsByEventId(IDataSession ds, int eventId);

        /// <summary>
        /// Int32 here is the same type as int.
        /// </summary>
        bool IsActivityReferenced(IDataSession ds, Int32 activityId);
    }
}
