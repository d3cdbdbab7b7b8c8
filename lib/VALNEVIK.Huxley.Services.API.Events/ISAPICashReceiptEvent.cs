using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashReceiptEvent.
    /// </summary>
    public interface ISAPICashReceiptEvent : ICashReceiptEvent, ISAPIBaseTransferEvent, ICloneable<ISAPICashReceiptEvent>
    {
        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>Whether the event is a bank deposit (it has bank deposit lines).</summary>
        bool IsBankDeposit { get; }

        /// <summary>The receipt this one reverses.</summary>
        int? ReversedCashReceiptEventId { get; set; }

        /// <summary>The amount of the receipt that later events have allocated.</summary>
        IMutableAmount PaidToDate { get; }

        bool IsPropertyDirty(string propertyName);

        /// <summary>The screen settings kept with the receipt while it is worked on (not stored).</summary>
        IDictionary<string, PropertyObject> Properties { get; }
    }
}
