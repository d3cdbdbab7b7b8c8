/*
 * Declares the wages payroll category repository: account and category reference checks, exemption
 * lookups and checks, hourly and old lump sum E wages lists, a name lookup, an STP2 category
 * query, and factories for new hourly and system items. Every member except the two factories
 * takes an IDataSession.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The wages payroll categories of a company file.
    /// </summary>
    public interface IWagesPayrollCategoryRepository : IRepository<ISAPIWagesPayrollCategory>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        /// <summary>
        /// Returns exemption summaries, while the two ByExemption queries below each take one
        /// IWagesExemptPayrollCategoryRef.
        /// </summary>
        IEnumerable<IWagesExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds);

        IEnumerable<ISAPIWagesPayrollCategory> GetAllHourlyWages(IDataSession ds);

        IEnumerable<ISAPIWagesPayrollCategory> GetAllOldLumpSumEWages(IDataSession ds);

        /// <summary>
        /// GetHourlyWagesByExemptionTax returns hourly wages only, while
        /// GetWagesByExemptionDeduction below returns wages in general.
        /// </summary>
        IEnumerable<ISAPIWagesPayrollCategory> GetHourlyWagesByExemptionTax(IDataSession ds, IWagesExemptPayrollCategoryRef exemption);

        IEnumerable<ISAPIWagesPayrollCategory> GetWagesByExemptionDeduction(IDataSession ds, IWagesExemptPayrollCategoryRef exemption);

        ISAPIWagesPayrollCategory GetNewHourlyWagesItem();

        ISAPIWagesPayrollCategory GetWagesPayrollCategoryByName(IDataSession ds, string name);

        /// <summary>
        /// Both checks take a list of category ids and answer with one bool for the whole list.
        /// </summary>
        bool ExemptionsAreTaxCategoryType(IDataSession ds, IList<int> payrollCategoryIds);

        bool ExemptionsAreDeductionCategoryType(IDataSession ds, IList<int> payrollCategoryIds);

        /// <summary>
        /// stp2Category is passed as a plain int.
        /// </summary>
        IEnumerable<ISAPIWagesPayrollCategory> GetWagesPayrollCategoriesByStp2Category(IDataSession ds, int stp2Category);

        /// <summary>
        /// The bool chooses whether the new system item is a salary wages category.
        /// </summary>
        ISAPIWagesPayrollCategory GetNewSystemItem(bool salaryWagesPayrollCategory);
    }
}
