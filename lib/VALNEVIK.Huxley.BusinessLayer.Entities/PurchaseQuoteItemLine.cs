using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item line of a PurchaseQuote: a number of units at a unit price.
    /// </summary>
    public class PurchaseQuoteItemLine : PurchaseQuoteFinancialLine, IPurchaseQuoteItemLine, IItemLine
    {
        public decimal UnitCount { get; set; }

        /// <summary>
        /// The unit price (tax exclusive), as stored.
        /// </summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountInclusive { get; set; }

        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal PercentDiscount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }
    }
}
