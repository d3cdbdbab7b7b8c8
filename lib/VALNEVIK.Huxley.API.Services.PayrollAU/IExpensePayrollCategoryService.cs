/*
 * Extends the generic business object service for expense payroll categories with factories for a
 * new category and its calculation basis, limit and exemption references, plus a query for the
 * allowable exemptions.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// ExpensePayrollCategory
    /// </summary>
    public interface IExpensePayrollCategoryService : IBusinessObjectService<IExpensePayrollCategory>
    {
        /// <summary>
        /// Takes the id of a gross wages payroll category for the new item.
        /// </summary>
        IExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        IExpenseCalculationBasisPayrollCategoryRef GetNewExpenseCalculationBasisPayrollCategoryRef();

        IExpenseLimitPayrollCategoryRef GetNewExpenseLimitPayrollCategoryRef();

        IExpenseExemptPayrollCategoryRef GetNewExpenseExemptPayrollCategoryRef();

        IEnumerable<IExpenseExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
