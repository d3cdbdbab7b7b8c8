using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A kind of payroll category that posts to an account and may refer to other payroll categories. The
    /// references are text columns, so the reference checks read the rows and look in C#; payroll category ids
    /// are unique over all the kinds, so an id alone names the category referred to.
    /// </summary>
    public abstract class AccountPayrollCategoryRepositoryBase<TEntity, TINT> : RepositoryBase<TEntity, TINT>
        where TEntity : AccountPayrollCategoryBase, TINT, new()
        where TINT : class
    {
        public bool IsAccountReferenced(IDataSession ds, int accountId)
        {
            return Table(ds).Any(c => c.AccountId == accountId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId)
        {
            return Refers(ds, hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId)
        {
            return Refers(ds, salaryWagesPayrollCategoryId);
        }

        public bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId)
        {
            return Refers(ds, deductionPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId)
        {
            return Refers(ds, superannuationPayrollCategoryId);
        }

        /// <summary>
        /// The payroll categories that a category of this kind refers to.
        /// </summary>
        protected abstract IEnumerable<IPayrollCategoryRef> References(TEntity category);

        /// <summary>
        /// The categories of this kind whose references include the given one.
        /// </summary>
        protected List<TINT> Referring<TRef>(IDataSession ds, TRef reference)
            where TRef : IPayrollCategoryRef
        {
            return Table(ds).AsEnumerable().Where(c => References(c).Contains(reference)).Cast<TINT>().ToList();
        }

        /// <summary>
        /// The categories of another kind, as summaries that a reference of this kind may point to.
        /// </summary>
        protected static IEnumerable<TSummary> Summaries<T, TSummary>(IDataSession ds, System.Func<T, TSummary> summary)
            where T : PayrollCategory
        {
            return ((HuxleyDataContext)ds).GetTable<T>().ToList().Select(summary).ToList();
        }

        /// <summary>
        /// The category of this kind whose description is the name, ignoring case; null when there is none.
        /// </summary>
        protected TINT ByName(IDataSession ds, string name)
        {
            var lower = (name ?? string.Empty).ToLower();
            return Table(ds).FirstOrDefault(c => c.Description.ToLower() == lower);
        }

        /// <summary>
        /// Whether every id names a payroll category of the kind T (true for none).
        /// </summary>
        protected static bool AllAre<T>(IDataSession ds, IList<int> payrollCategoryIds)
            where T : PayrollCategory
        {
            var ids = payrollCategoryIds.Distinct().ToList();
            return ((HuxleyDataContext)ds).GetTable<T>().Count(c => ids.Contains(c.RecordID)) == ids.Count;
        }

        private bool Refers(IDataSession ds, int payrollCategoryId)
        {
            return Table(ds).AsEnumerable().Any(c => References(c).Any(r => r != null && r.PayrollCategoryId == payrollCategoryId));
        }
    }
}
