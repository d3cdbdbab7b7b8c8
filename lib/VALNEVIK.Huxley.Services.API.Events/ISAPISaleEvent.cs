using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a sale: what it was when read from the file.</summary>
    public interface ISAPISaleEvent : ISaleEvent, ISAPIBaseTransferEvent, ICloneable<ISAPISaleEvent>
    {
        new IMutableAmount AllocatedAmount { get; }

        string FirstLoadedEventId { get; }

        int? FirstLoadedCurrencyId { get; }

        IAmount FirstLoadedAmount { get; }

        decimal? FirstLoadedAmountForeign { get; }

        IAmount FirstLoadedInclusiveAmount { get; }

        decimal FirstLoadedInclusiveAmountForeign { get; }

        decimal FirstLoadedFreightAmount { get; }

        int? FirstLoadedSalesPersonId { get; }

        int? FirstLoadedCategoryId { get; }

        bool IsPurged { get; set; }

        /// <summary>The sale this one reverses, when it is a reversal (its stock goes back).</summary>
        int? InventoryReversalBusinessEventId { get; }
    }
}
