using System.ComponentModel.DataAnnotations.Schema;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tax code that a consolidated tax code is made of.
    /// </summary>
    public class ConsolidatedTaxCode : EntityBase
    {
        [ForeignKey(nameof(Consolidated))]
        public int ConsolidatedTaxCodeId { get; set; }

        [InverseProperty(nameof(TaxCode.ConsolidatedChildren))]
        public TaxCode Consolidated { get; set; }

        [ForeignKey(nameof(Child))]
        public int ChildTaxCodeId { get; set; }

        [InverseProperty(nameof(TaxCode.ConsolidatedTaxCode))]
        public TaxCode Child { get; set; }
    }
}
