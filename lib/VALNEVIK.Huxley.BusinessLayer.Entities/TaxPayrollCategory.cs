using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tax payroll category of the company file.
    /// </summary>
    public class TaxPayrollCategory : AccountPayrollCategoryBase, ISAPITaxPayrollCategory
    {
        public ISAPITaxPayrollCategory Clone()
        {
            return CloneAs<ISAPITaxPayrollCategory>();
        }
    }
}
