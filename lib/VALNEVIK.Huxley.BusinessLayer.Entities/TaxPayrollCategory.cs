using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// TaxPayrollCategory
    /// </summary>
    public class TaxPayrollCategory : AccountPayrollCategoryBase, ISAPITaxPayrollCategory
    {
        public ISAPITaxPayrollCategory Clone()
        {
            return CloneAs<ISAPITaxPayrollCategory>();
        }
    }
}
