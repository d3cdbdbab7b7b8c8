/*
 * Declares the entitlement payroll category repository contract. It checks whether categories
 * reference an account or other wages, deduction or super categories, and looks up allowable
 * exemptions and categories by exemption or name. It also checks that linked wages or exemptions
 * are hourly categories.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The entitlement payroll categories of a company file.
    /// </summary>
    public interface IEntitlementPayrollCategoryRepository : IRepository<ISAPIEntitlementPayrollCategory>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        IEnumerable<IEntitlementExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds);

        IEnumerable<ISAPIEntitlementPayrollCategory> GetEntitlementByExemptionHourly(IDataSession ds, IEntitlementExemptPayrollCategoryRef exemption);

        ISAPIEntitlementPayrollCategory GetEntitlementCategoryByName(IDataSession ds, string name);

        /// <summary>
        /// Both hourly-type checks judge a whole list of category ids with one bool.
        /// </summary>
        bool LinkedWagesAreHourlyWagesCategoryType(IDataSession ds, IList<int> wagesPayrollCategoryIds);

        bool ExemptionsAreHourlyWagesCategoryType(IDataSession ds, IList<int> payrollCategoryIds);

        /// <summary>
        /// This is the only method here that takes a unit of work; it returns entitlement ids for
        /// one employee and one linked hourly category.
        /// </summary>
        IEnumerable<int> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, int employeeId, int linkedHourlyPayrollCategoryId);
    }
}
