using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a receive money template (the table of every kind): an account, job, tax code and amount; its
    /// place on the template is LineOrder.
    /// </summary>
    public class CashReceiptEventLineTemplate : EntityBase, ICashReceiptEventLineTemplate
    {
        public int CashReceiptEventTemplateId { get; set; }

        public int LineOrder { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        public int? TaxCodeId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? UnitCount { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);
    }
}
