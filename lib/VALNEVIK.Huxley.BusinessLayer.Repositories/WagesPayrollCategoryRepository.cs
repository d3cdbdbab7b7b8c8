using VALNEVIK.Huxley.API.Enums;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The wages payroll categories of a company file.
    /// </summary>
    public class WagesPayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<WagesPayrollCategory, ISAPIWagesPayrollCategory>, IWagesPayrollCategoryRepository
    {
        protected override IEnumerable<IPayrollCategoryRef> References(WagesPayrollCategory c)
        {
            return c.ExemptPayrollCategories;
        }

        /// <summary>
        /// A wages category may be exempt from taxes and deductions.
        /// </summary>
        public IEnumerable<IWagesExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds)
        {
            return Summaries<TaxPayrollCategory, IWagesExemptPayrollCategorySummary>(ds, c => new WagesExemptPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Tax, Description = c.Description })
                .Concat(Summaries<DeductionPayrollCategory, IWagesExemptPayrollCategorySummary>(ds, c => new WagesExemptPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Deduction, Description = c.Description }))
                .ToList();
        }

        public IEnumerable<ISAPIWagesPayrollCategory> GetAllHourlyWages(IDataSession ds)
        {
            return Table(ds).Where(w => w.WageType == WagePayrollCategoryType.Hourly).ToList();
        }

        /// <summary>
        /// The lump sum E wages of the payment summaries kept before single touch payroll phase 2: the wages
        /// categories named for them ("Lump Sum E..."), which the phase 2 categories replace.
        /// </summary>
        public IEnumerable<ISAPIWagesPayrollCategory> GetAllOldLumpSumEWages(IDataSession ds)
        {
            return Table(ds).AsEnumerable()
                .Where(w => w.Description != null && w.Description.StartsWith("Lump Sum E", System.StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        public IEnumerable<ISAPIWagesPayrollCategory> GetHourlyWagesByExemptionTax(IDataSession ds, IWagesExemptPayrollCategoryRef exemption)
        {
            return Referring(ds, exemption).Where(w => w.WageType == WagePayrollCategoryType.Hourly).ToList();
        }

        public IEnumerable<ISAPIWagesPayrollCategory> GetWagesByExemptionDeduction(IDataSession ds, IWagesExemptPayrollCategoryRef exemption)
        {
            return Referring(ds, exemption);
        }

        /// <summary>
        /// The wages category whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPIWagesPayrollCategory GetWagesPayrollCategoryByName(IDataSession ds, string name)
        {
            return ByName(ds, name);
        }

        /// <summary>
        /// Whether every id names a tax payroll category (true for none).
        /// </summary>
        public bool ExemptionsAreTaxCategoryType(IDataSession ds, IList<int> payrollCategoryIds)
        {
            var ids = payrollCategoryIds.Distinct().ToList();
            return ((HuxleyDataContext)ds).GetTable<TaxPayrollCategory>().Count(c => ids.Contains(c.RecordID)) == ids.Count;
        }

        /// <summary>
        /// Whether every id names a deduction payroll category (true for none).
        /// </summary>
        public bool ExemptionsAreDeductionCategoryType(IDataSession ds, IList<int> payrollCategoryIds)
        {
            var ids = payrollCategoryIds.Distinct().ToList();
            return ((HuxleyDataContext)ds).GetTable<DeductionPayrollCategory>().Count(c => ids.Contains(c.RecordID)) == ids.Count;
        }

        public IEnumerable<ISAPIWagesPayrollCategory> GetWagesPayrollCategoriesByStp2Category(IDataSession ds, int stp2Category)
        {
            var category = (STPCategory)stp2Category;
            return Table(ds).Where(c => c.Stp2Category == category).ToList();
        }

        /// <summary>
        /// A new wages category pays the employee's own rate (a multiplier of 1).
        /// </summary>
        public override ISAPIWagesPayrollCategory GetNewItem()
        {
            return new WagesPayrollCategory { PayRateMultiplier = 1m };
        }

        public ISAPIWagesPayrollCategory GetNewHourlyWagesItem()
        {
            return new WagesPayrollCategory { WageType = WagePayrollCategoryType.Hourly, PayRateMultiplier = 1m };
        }

        /// <summary>
        /// A wages category that the company file makes: a salary one, or an hourly one paid at the employee's rate.
        /// </summary>
        public ISAPIWagesPayrollCategory GetNewSystemItem(bool salaryWagesPayrollCategory)
        {
            return new WagesPayrollCategory
            {
                IsSystem = true,
                WageType = salaryWagesPayrollCategory ? WagePayrollCategoryType.Salary : WagePayrollCategoryType.Hourly,
                PayRateMultiplier = 1m
            };
        }
    }
}
