using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// ExpensePayrollCategory
    /// </summary>
    public class ExpensePayrollCategory : AccountPayrollCategoryBase, ISAPIExpensePayrollCategory
    {
        public ISAPIExpensePayrollCategory Clone()
        {
            return CloneAs<ISAPIExpensePayrollCategory>();
        }
    }
}
