using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a sale template with an amount, an account, a job and a tax code.
    /// </summary>
    public abstract class SaleEventFinancialLineTemplate : SaleEventLineTemplateBase, ISaleEventFinancialLineTemplate,
        VALNEVIK.Huxley.BusinessLayer.API.IFinanceLine
    {
        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public int? TaxCodeId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);
    }
}
