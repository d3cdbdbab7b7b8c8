/*
 * Declares the expense payroll category repository contract. It matches the entitlement one in its
 * account and category reference checks, and adds lookups of allowable exemptions and of
 * categories by wages exemption or name, plus a check that exemptions are wages categories.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The expense payroll categories of a company file.
    /// </summary>
    public interface IExpensePayrollCategoryRepository : IRepository<ISAPIExpensePayrollCategory>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        IEnumerable<IExpenseExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds);

        IEnumerable<ISAPIExpensePayrollCategory> GetExpenseByExemptionWages(IDataSession ds, IExpenseExemptPayrollCategoryRef exemption);

        ISAPIExpensePayrollCategory GetExpensePayrollCategoryByName(IDataSession ds, string name);

        /// <summary>
        /// Unlike the entitlement repository, this check asks for wages categories in general, not
        /// only hourly ones, and there is no linked-wages check.
        /// </summary>
        bool ExemptionsAreWagesCategoryType(IDataSession ds, IList<int> payrollCategoryIds);
    }
}
