using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A time-billing line of a sale: units of an activity at a rate.</summary>
    public class SaleEventTimeBillingLine : SaleEventFinancialLine, ISaleEventTimeBillingLine
    {
        public int? ActivityId { get; set; }

        public decimal? UnitCount { get; set; }

        /// <summary>The rate (tax exclusive), as stored.</summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        /// <summary>The cost of the time billed, recorded with the activity's history.</summary>
        public decimal CostOfSales { get; set; }

        decimal ISaleEventTimeBillingLine.UnitCount
        {
            get => UnitCount ?? 0m;
            set => UnitCount = value;
        }
    }
}
