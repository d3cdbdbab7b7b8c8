/*
 * Adds two SetTaxLocally overloads to the cash payment event service, whose event-management base
 * is over ICashPaymentEvent.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that spends money.
    /// </summary>
    public interface ISAPICashPaymentEventService : ICashPaymentService, VALNEVIK.Huxley.Services.API.Core.ISAPIEventManagementService<VALNEVIK.Huxley.API.Entities.ICashPaymentEvent>
    {
        ICashPaymentEvent SetTaxLocally(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData);

        /// <summary>
        /// This overload also takes a taxInclusiveAmount. Both overloads take a line index, a tax
        /// code and an int-keyed tax code dictionary, and neither takes a data session.
        /// </summary>
        ICashPaymentEvent SetTaxLocally(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData);
    }
}
