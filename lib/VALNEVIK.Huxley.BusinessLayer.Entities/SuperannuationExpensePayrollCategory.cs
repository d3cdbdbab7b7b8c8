using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public class SuperannuationExpensePayrollCategory : AccountPayrollCategoryBase, ISAPISuperannuationExpensePayrollCategory
    {
        public ISAPISuperannuationExpensePayrollCategory Clone()
        {
            return CloneAs<ISAPISuperannuationExpensePayrollCategory>();
        }
    }
}
