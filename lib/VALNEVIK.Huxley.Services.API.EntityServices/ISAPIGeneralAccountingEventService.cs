/*
 * Declares the service contract for general journal events on top of the accounting service and
 * the event-management service over IGeneralAccountingEvent. It adds line creation and two
 * tax-setting overloads that take no data session, plus posting, updating and querying of
 * end-of-year adjustments, which do take one.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of general journal entries, with the end of year adjustments the program keeps.
    /// </summary>
    public interface ISAPIGeneralAccountingEventService : VALNEVIK.Huxley.API.Services.Accounting.IIntGeneralAccountingEventService, ISAPIEventManagementService<IGeneralAccountingEvent>
    {
        IGeneralAccountingEventLine GetLine();

        IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent generalAccountingEvent, int lineIndex, ITaxCode taxCode, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData);

        /// <summary>
        /// Differs from the overload above only by the extra taxInclusiveAmount. Both return an
        /// IGeneralAccountingEvent and take the tax-code metadata as a dictionary keyed by int.
        /// </summary>
        IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent generalAccountingEvent, int lineIndex, ITaxCode taxCode, bool isCollected, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData);

        IGeneralAccountingEvent PostEndOfYearAdjustment(IDataSession dataSession, IGeneralAccountingEvent gae);

        IGeneralAccountingEvent UpdateEndOfYearAdjustment(IDataSession dataSession, IGeneralAccountingEvent gae);

        /// <summary>
        /// memos is a params array, so callers may pass zero, one or many strings after
        /// startingDate.
        /// </summary>
        IEnumerable<ISAPIGeneralAccountingEvent> GetEndOfYearAdjustmentTransactions(IDataSession uow, DateTime startingDate, params string[] memos);
    }
}
