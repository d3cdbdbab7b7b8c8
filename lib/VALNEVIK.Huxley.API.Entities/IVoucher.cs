using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A document made of lines: an order or a quote.
    /// </summary>
    public interface IVoucher<TLine> : IAggregateRoot, IForeignCurrencyDetails
    {
        int Id { get; }

        IList<TLine> Lines { get; }

        DateTime DateOccurred { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
