/*
 * Extension methods let code holding a plain IRepository<T> reach reference checks that are
 * declared only on the superannuation repository interfaces. Each method downcasts the repository
 * and passes the data session and id through unchanged, so the repository passed in must implement
 * that interface.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The superannuation category services call the reference checks on their Repository property: these
    /// pass the calls to the superannuation repository behind it.
    /// </summary>
    public static class SuperannuationPayrollCategoryRepositoryExtensions
    {
        /// <summary>
        /// This precondition holds for all four generic checks: the repository must be an
        /// ISuperannuationPayrollCategoryRepository&lt;T&gt;, or the cast throws
        /// InvalidCastException. A null repository gets through the cast and fails on the call.
        /// </summary>
        public static bool HasReferenceToDeductionPayrollCategory<T>(this IRepository<T> repository, IDataSession ds, int payrollCategoryId)
            where T : class, ISAPISuperannuationPayrollCategory
        {
            return ((ISuperannuationPayrollCategoryRepository<T>)repository).HasReferenceToDeductionPayrollCategory(ds, payrollCategoryId);
        }

        public static bool HasReferenceToHourlyWagesPayrollCategory<T>(this IRepository<T> repository, IDataSession ds, int payrollCategoryId)
            where T : class, ISAPISuperannuationPayrollCategory
        {
            return ((ISuperannuationPayrollCategoryRepository<T>)repository).HasReferenceToHourlyWagesPayrollCategory(ds, payrollCategoryId);
        }

        public static bool HasReferenceToSuperannuationPayrollCategory<T>(this IRepository<T> repository, IDataSession ds, int payrollCategoryId)
            where T : class, ISAPISuperannuationPayrollCategory
        {
            return ((ISuperannuationPayrollCategoryRepository<T>)repository).HasReferenceToSuperannuationPayrollCategory(ds, payrollCategoryId);
        }

        public static bool IsAccountReferenced<T>(this IRepository<T> repository, IDataSession ds, int accountId)
            where T : class, ISAPISuperannuationPayrollCategory
        {
            return ((ISuperannuationPayrollCategoryRepository<T>)repository).IsAccountReferenced(ds, accountId);
        }

        /// <summary>
        /// This method is not generic. It extends only a repository of expense categories, needs
        /// the ISuperannuationExpensePayrollCategoryRepository behind it, and returns that
        /// repository's result as it is.
        /// </summary>
        public static IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories(this IRepository<ISAPISuperannuationExpensePayrollCategory> repository, IDataSession ds)
        {
            return ((ISuperannuationExpensePayrollCategoryRepository)repository).GetSuperannuationGuaranteeCategories(ds);
        }
    }
}
