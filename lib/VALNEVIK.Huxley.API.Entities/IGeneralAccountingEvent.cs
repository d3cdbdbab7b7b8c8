using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A general journal entry (also the end-of-year adjustments, which are system entries).</summary>
    public interface IGeneralAccountingEvent : IBusinessEventBase, IForeignCurrencyDetails
    {
        bool IsSystem { get; set; }

        IList<IGeneralAccountingEventLine> Lines { get; }

        bool DateOccurredIs13Period { get; set; }

        new int? ForeignCurrencyId { get; set; }

        string ForeignCurrencyCode { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }

        /// <summary>Screen settings kept with the entry (e.g. EventPropertyKeys.IsTaxInclusiveOnScreen).</summary>
        IDictionary<string, string> Properties { get; }

        /// <summary>Whether the entry is in a foreign currency.</summary>
        bool IsForeignGeneralJournal { get; }
    }
}
