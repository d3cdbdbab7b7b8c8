/*
 * Mirrors the after-tax contract member for member for before-tax superannuation deductions. It
 * has four category reference checks, an account check, and a removal keyed by a wages category
 * id. IsAccountReferenced repeats the signature from the inherited generic superannuation
 * contract, so a single implementing method answers both.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the SuperannuationDeductionBeforeTaxPayrollCategory service.
    /// </summary>
    public interface ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService : IIntSuperannuationDeductionBeforeTaxPayrollCategoryService, ISAPIBusinessObjectService<ISuperannuationDeductionBeforeTaxPayrollCategory>, ISAPISuperannuationPayrollCategoryService<ISuperannuationDeductionBeforeTaxPayrollCategory>
    {
        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);

        /// <summary>
        /// The parameter is a wages category id, as in the after-tax form.
        /// </summary>
        void RemoveSuperExpenseWagesExemption(IDataSession ds, int wagePayrollCategoryId);
    }
}
