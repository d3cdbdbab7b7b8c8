using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A time billing line of a sale template: the activity, its hours and rate.
    /// </summary>
    public class SaleEventTimeBillingLineTemplate : SaleEventFinancialLineTemplate, ISaleEventTimeBillingLineTemplate
    {
        public int? ActivityId { get; set; }

        public decimal? UnitCount { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal? UnitAmountInclusive { get; set; }
    }
}
