/*
 * Adds to the purchase its foreign flag, a purge flag and the first-loaded values.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a purchase: what it was when read from the file.</summary>
    public interface ISAPIPurchaseEvent : IPurchaseEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPurchaseEvent>
    {
        /// <summary>
        /// Redeclares the inherited allocated amount with the same type.
        /// </summary>
        new IMutableAmount AllocatedAmount { get; }

        /// <summary>
        /// Has a getter only, with no setter.
        /// </summary>
        bool IsForeignPurchase { get; }

        /// <summary>
        /// Each FirstLoaded property is read-only and holds a value as it was when the purchase was
        /// read, so it can be compared with the current value.
        /// </summary>
        string FirstLoadedEventId { get; }

        int? FirstLoadedCurrencyId { get; }

        /// <summary>
        /// The local amounts use IAmount, while the foreign amounts are plain decimals.
        /// </summary>
        IAmount FirstLoadedAmount { get; }

        decimal? FirstLoadedAmountForeign { get; }

        IAmount FirstLoadedInclusiveAmount { get; }

        decimal FirstLoadedInclusiveAmountForeign { get; }

        decimal FirstLoadedFreightAmount { get; }

        /// <summary>
        /// Can be set by service code.
        /// </summary>
        bool IsPurged { get; set; }
    }
}
