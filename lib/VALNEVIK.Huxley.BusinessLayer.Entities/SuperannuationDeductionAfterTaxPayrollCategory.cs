using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// SuperannuationDeductionAfterTaxPayrollCategory
    /// </summary>
    public class SuperannuationDeductionAfterTaxPayrollCategory : AccountPayrollCategoryBase, ISAPISuperannuationDeductionAfterTaxPayrollCategory
    {
        public ISAPISuperannuationDeductionAfterTaxPayrollCategory Clone()
        {
            return CloneAs<ISAPISuperannuationDeductionAfterTaxPayrollCategory>();
        }
    }
}
