using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public class TaxTable : EntityBase, ISAPITaxTable
    {
        public ISAPITaxTable Clone()
        {
            return CloneAs<ISAPITaxTable>();
        }

        public string Description { get; set; }
    }
}
