/*
 * Extends the expense payroll category contract with yes/no checks for references to deduction,
 * superannuation, hourly wages and salary wages categories and to an account. It also adds one
 * removal keyed by a salary wages category id. Every member runs in the caller's data session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the ExpensePayrollCategory service.
    /// </summary>
    public interface ISAPIExpensePayrollCategoryService : IIntExpensePayrollCategoryService, ISAPIBusinessObjectService<IExpensePayrollCategory>
    {
        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryWagesPayrollCategoryId);

        /// <summary>
        /// Keyed by a salary wages category id, matching the parameter of the salary check above.
        /// </summary>
        void RemoveExpenseWagesExemption(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);
    }
}
