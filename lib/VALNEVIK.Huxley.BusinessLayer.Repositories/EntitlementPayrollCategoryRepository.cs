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
    /// The entitlement payroll categories of a company file.
    /// </summary>
    public class EntitlementPayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<EntitlementPayrollCategory, ISAPIEntitlementPayrollCategory>, IEntitlementPayrollCategoryRepository
    {
        protected override IEnumerable<IPayrollCategoryRef> References(EntitlementPayrollCategory c)
        {
            return new IPayrollCategoryRef[] { c.CalculationBasisPayrollCategory }.Concat(c.ExemptPayrollCategories);
        }

        /// <summary>
        /// The entitlement category whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPIEntitlementPayrollCategory GetEntitlementCategoryByName(IDataSession ds, string name)
        {
            return ByName(ds, name);
        }

        /// <summary>
        /// The entitlements of the employee's standard pay that are linked to the hourly wages category (the
        /// leave that those wages take hours from).
        /// </summary>
        public IEnumerable<int> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, int employeeId, int linkedHourlyPayrollCategoryId)
        {
            var context = (HuxleyDataContext)uow;
            var employeeEntitlementIds = (from d in context.GetTable<EmployeePayrollDetails>()
                                          where d.EmployeeId == employeeId
                                          from l in d.Lines
                                          where l is EmployeePayrollDetailsEntitlementLine || l is EmployeePayrollDetailsUserDefinedEntitlementLine
                                          select l.PayrollCategoryId).ToList();
            return Table(uow).Where(c => employeeEntitlementIds.Contains(c.RecordID)).AsEnumerable()
                .Where(c => c.LinkedWagesCategoryIds.Contains(linkedHourlyPayrollCategoryId))
                .Select(c => c.Id).ToList();
        }

        /// <summary>
        /// Whether every linked id names an hourly wages category (true for none).
        /// </summary>
        public bool LinkedWagesAreHourlyWagesCategoryType(IDataSession ds, IList<int> wagesPayrollCategoryIds)
        {
            return AreHourlyWages(ds, wagesPayrollCategoryIds);
        }

        /// <summary>
        /// Whether every exempt id names an hourly wages category (true for none).
        /// </summary>
        public bool ExemptionsAreHourlyWagesCategoryType(IDataSession ds, IList<int> payrollCategoryIds)
        {
            return AreHourlyWages(ds, payrollCategoryIds);
        }

        private static bool AreHourlyWages(IDataSession ds, IList<int> payrollCategoryIds)
        {
            var ids = (payrollCategoryIds ?? new List<int>()).Distinct().ToList();
            return ((HuxleyDataContext)ds).GetTable<WagesPayrollCategory>()
                .Count(w => ids.Contains(w.RecordID) && w.WageType == WagePayrollCategoryType.Hourly) == ids.Count;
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
