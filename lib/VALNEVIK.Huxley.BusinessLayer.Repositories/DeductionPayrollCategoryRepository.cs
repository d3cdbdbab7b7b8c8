/*
 * Serves deduction payroll categories on top of a base for account-linked payroll categories. It
 * tells the base which other categories a deduction refers to. Lookups by name, searches by
 * exemption and type checks are passed on to the base's helpers. Allowable exemptions are drawn
 * only from tax categories.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The deduction payroll categories of a company file.
    /// </summary>
    public class DeductionPayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<DeductionPayrollCategory, ISAPIDeductionPayrollCategory>, IDeductionPayrollCategoryRepository
    {
        /// <summary>
        /// A deduction's references, in order: its calculation basis category, its limit category,
        /// then each of its exempt tax categories.
        /// </summary>
        protected override IEnumerable<IPayrollCategoryRef> References(DeductionPayrollCategory c)
        {
            return new IPayrollCategoryRef[] { c.CalculationBasisPayrollCategory, c.LimitPayrollCategory }.Concat(c.ExemptTaxpayrollCategories);
        }

        /// <summary>
        /// A deduction may be exempt from taxes.
        /// </summary>
        public IEnumerable<IDeductionExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds)
        {
            // Each tax category becomes a summary holding its record id, the Tax exemption type
            // and its description. No other kind of category is offered as an exemption.
            return Summaries<TaxPayrollCategory, IDeductionExemptPayrollCategorySummary>(ds, c => new DeductionExemptPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = DeductionExemptPayrollCategoryType.Tax, Description = c.Description });
        }

        public IEnumerable<ISAPIDeductionPayrollCategory> GetDeductionByExemptionTax(IDataSession ds, IDeductionExemptPayrollCategoryRef exemption)
        {
            // Hands the exemption to the base's Referring helper, which returns deduction
            // categories.
            return Referring(ds, exemption);
        }

        /// <summary>
        /// The deduction category whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPIDeductionPayrollCategory GetDeductionPayrollCategoryByName(IDataSession ds, string name)
        {
            return ByName(ds, name);
        }

        public bool ExemptionsAreTaxCategoryType(IDataSession ds, IList<int> payrollCategoryIds)
        {
            // Checks the ids against TaxPayrollCategory through the base's AllAre helper.
            return AllAre<TaxPayrollCategory>(ds, payrollCategoryIds);
        }
    }
}
