/*
 * Reads the superannuation expense payroll categories, adding two queries to the shared
 * superannuation category base: one picks the categories whose STP category is superannuation
 * guarantee, the other widens the account check.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public class SuperannuationExpensePayrollCategoryRepository : SuperannuationPayrollCategoryRepositoryBase<SuperannuationExpensePayrollCategory, ISAPISuperannuationExpensePayrollCategory>, ISuperannuationExpensePayrollCategoryRepository
    {
        /// <summary>
        /// The categories that report superannuation guarantee.
        /// </summary>
        public IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories(IDataSession ds)
        {
            return Table(ds).Where(c => c.StpCategory == STPCategory.SuperannuationGuarantee).ToList();
        }

        public override bool IsAccountReferenced(IDataSession ds, int accountId)
        {
            // An expense category names two accounts, so an account counts as referenced when it
            // is either one; the base check looks only at AccountId.
            return Table(ds).Any(c => c.AccountId == accountId || c.ExpenseAccountId == accountId);
        }
    }
}
