/*
 * One band of a tax table, tied to its table by TaxTableId, with the band's low and high ends and
 * its tax rate and amount.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A band of a tax scale.
    /// </summary>
    public class TaxTableLine : EntityBase, ITaxTableLine
    {
        public int TaxTableId { get; set; }

        public decimal LowEnd { get; set; }

        public decimal HighEnd { get; set; }

        public decimal TaxRate { get; set; }

        public decimal TaxAmount { get; set; }
    }
}
