using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of PayBillEvent.
    /// </summary>
    public interface ISAPIPayBillEvent : IPayBillEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPayBillEvent>
    {
        new IMutableAmount AllocatedAmount { get; }

        new int? ReversalBusinessEventId { get; set; }

        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>Whether the payment was entered as a transfer of a bill's money (a reallocation).</summary>
        bool IsTransfer { get; set; }

        bool IsPropertyDirty(string propertyName);
    }
}
