using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashPaymentEvent.
    /// </summary>
    public interface ISAPICashPaymentEvent : ICashPaymentEvent, ISAPIBaseTransferEvent, ICloneable<ISAPICashPaymentEvent>
    {
        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>The amount of the payment that later events have allocated.</summary>
        IMutableAmount PaidToDate { get; }

        /// <summary>Whether the event pays out earlier events electronically (it has electronic payment lines).</summary>
        bool IsElectronicPayment { get; }

        /// <summary>The screen settings kept with the payment while it is worked on (not stored).</summary>
        IDictionary<string, PropertyObject> Properties { get; }

        bool IsPropertyDirty(string propertyName);
    }
}
