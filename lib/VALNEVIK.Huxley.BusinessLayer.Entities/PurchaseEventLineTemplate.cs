using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a service purchase template: an amount on an account, with its count and unit amounts.
    /// </summary>
    public class PurchaseEventLineTemplate : PurchaseEventFinancialLineTemplate
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? PercentDiscount { get; set; }
    }
}
