using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a general journal template: a debit or credit of an account, with its job and tax code; its
    /// place on the template is LineOrder.
    /// </summary>
    public class GeneralAccountingEventLineTemplate : EntityBase, IGeneralAccountingEventLineTemplate
    {
        public int GeneralAccountingEventTemplateId { get; set; }

        public int LineOrder { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        public bool IsCredit { get; set; }

        public int? TaxCodeId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? UnitCount { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);
    }
}
