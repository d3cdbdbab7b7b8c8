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
    /// The entitlement payroll categories of a company file.
    /// </summary>
    public class EntitlementPayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<EntitlementPayrollCategory, ISAPIEntitlementPayrollCategory>, IEntitlementPayrollCategoryRepository
    {
        protected override IEnumerable<IPayrollCategoryRef> References(EntitlementPayrollCategory c)
        {
            return new IPayrollCategoryRef[] { c.CalculationBasisPayrollCategory }.Concat(c.ExemptPayrollCategories);
        }

        /// <summary>
        /// An entitlement may leave out wages categories.
        /// </summary>
        public IEnumerable<IEntitlementExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds)
        {
            return Summaries<WagesPayrollCategory, IEntitlementExemptPayrollCategorySummary>(ds, c => new EntitlementExemptPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = EntitlementExemptPayrollCategoryType.Wage, Description = c.Description });
        }

        public IEnumerable<ISAPIEntitlementPayrollCategory> GetEntitlementByExemptionHourly(IDataSession ds, IEntitlementExemptPayrollCategoryRef exemption)
        {
            return Referring(ds, exemption);
        }
    }
}
