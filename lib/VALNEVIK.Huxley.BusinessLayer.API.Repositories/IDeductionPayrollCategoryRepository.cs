/*
 * Declares the repository of deduction payroll categories, with reference checks against an
 * account and against hourly wage, salary wage, deduction and superannuation categories, plus
 * exemption lookups and a lookup by name.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The deduction payroll categories of a company file.
    /// </summary>
    public interface IDeductionPayrollCategoryRepository : IRepository<ISAPIDeductionPayrollCategory>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        /// <summary>
        /// Lists summaries of allowable exemptions; GetDeductionByExemptionTax then finds the
        /// deductions for one exemption reference.
        /// </summary>
        IEnumerable<IDeductionExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds);

        IEnumerable<ISAPIDeductionPayrollCategory> GetDeductionByExemptionTax(IDataSession ds, IDeductionExemptPayrollCategoryRef exemption);

        ISAPIDeductionPayrollCategory GetDeductionPayrollCategoryByName(IDataSession ds, string name);

        /// <summary>
        /// Checks a whole list of payroll category ids and returns a single bool.
        /// </summary>
        bool ExemptionsAreTaxCategoryType(IDataSession ds, IList<int> payrollCategoryIds);
    }
}
