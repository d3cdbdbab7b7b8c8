/*
 * Extends the cash receipt event service with a lookup by payment method and two SetTaxLocally
 * overloads. Entity types are written with their namespaces, next to the Events namespace's
 * ISAPICashReceiptEvent.
 */
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives money.
    /// </summary>
    public interface ISAPICashReceiptEventService : IIntCashReceiptEventService, VALNEVIK.Huxley.Services.API.Core.ISAPIEventManagementService<VALNEVIK.Huxley.API.Entities.ICashReceiptEvent>
    {
        /// <summary>
        /// Returns the service-side ISAPICashReceiptEvent from the Events namespace for a payment
        /// method id.
        /// </summary>
        IEnumerable<ISAPICashReceiptEvent> GetCashReceiptEventByPaymentMethodId(IDataSession ds, int paymentMethodId);

        VALNEVIK.Huxley.API.Entities.ICashReceiptEvent SetTaxLocally(VALNEVIK.Huxley.API.Entities.ICashReceiptEvent cashReceiptEvent, int lineIndex, VALNEVIK.Huxley.API.Entities.ITaxCode taxCode, IDictionary<int, VALNEVIK.Huxley.API.Entities.ITaxCode> taxCodeMetaData);

        /// <summary>
        /// Neither SetTaxLocally overload takes a data session. This one adds a decimal
        /// taxInclusiveAmount, and both return an ICashReceiptEvent.
        /// </summary>
        VALNEVIK.Huxley.API.Entities.ICashReceiptEvent SetTaxLocally(VALNEVIK.Huxley.API.Entities.ICashReceiptEvent cashReceiptEvent, int lineIndex, VALNEVIK.Huxley.API.Entities.ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, VALNEVIK.Huxley.API.Entities.ITaxCode> taxCodeMetaData);
    }
}
