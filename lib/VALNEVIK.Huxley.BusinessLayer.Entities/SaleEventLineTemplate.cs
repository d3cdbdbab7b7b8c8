using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a service sale template: an amount on an account, with its count and unit amounts.
    /// </summary>
    public class SaleEventLineTemplate : SaleEventFinancialLineTemplate
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }
    }
}
