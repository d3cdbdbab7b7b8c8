/*
 * Extends the superannuation expense category contract with the same four category reference
 * checks and account check as the deduction contracts. It adds a pair that adds or removes a
 * guarantee wages exemption, and a removal of the expense wages exemption. Each member takes the
 * caller's data session and an integer id. IsAccountReferenced repeats the signature from the
 * inherited generic superannuation contract, so one implementing method covers both.
 */
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the SuperannuationExpensePayrollCategory service.
    /// </summary>
    public interface ISAPISuperannuationExpensePayrollCategoryService : IIntSuperannuationExpensePayrollCategoryService, ISAPIBusinessObjectService<ISuperannuationExpensePayrollCategory>, ISAPISuperannuationPayrollCategoryService<ISuperannuationExpensePayrollCategory>
    {
        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);

        /// <summary>
        /// Paired with the next member; both take the same wages category id, which makes them
        /// opposite operations on one exemption.
        /// </summary>
        void AddSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId);

        void RemoveSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId);

        /// <summary>
        /// Same name and signature as the member on the two deduction contracts.
        /// </summary>
        void RemoveSuperExpenseWagesExemption(IDataSession ds, int wagePayrollCategoryId);
    }
}
