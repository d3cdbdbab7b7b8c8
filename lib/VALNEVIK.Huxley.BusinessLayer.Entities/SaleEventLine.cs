using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A service line of a sale: an amount sold on an income account, priced by the unit when it has units.</summary>
    public class SaleEventLine : SaleEventFinancialLine, ISaleEventLine
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        public decimal? PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }
    }
}
