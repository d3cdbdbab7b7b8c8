using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// DeductionPayrollCategory
    /// </summary>
    public class DeductionPayrollCategory : AccountPayrollCategoryBase, ISAPIDeductionPayrollCategory
    {
        public ISAPIDeductionPayrollCategory Clone()
        {
            return CloneAs<ISAPIDeductionPayrollCategory>();
        }
    }
}
