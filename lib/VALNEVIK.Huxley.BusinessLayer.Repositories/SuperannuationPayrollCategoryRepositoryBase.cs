using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The superannuation payroll categories of one kind. The references are text columns, so the reference
    /// checks read the rows and look in C#.
    /// </summary>
    public class SuperannuationPayrollCategoryRepositoryBase<TEntity, TSapi> : RepositoryBase<TEntity, TSapi>, ISuperannuationPayrollCategoryRepository<TSapi>
        where TEntity : SuperannuationPayrollCategoryBase, TSapi, new()
        where TSapi : class, ISAPISuperannuationPayrollCategory
    {
        public ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef()
        {
            return new SuperannuationCalculationBasisPayrollCategoryRefVO();
        }

        public ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef()
        {
            return new SuperannuationLimitPayrollCategoryRefVO();
        }

        public ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef()
        {
            return new SuperannuationExemptPayrollCategoryRefVO();
        }

        /// <summary>
        /// A superannuation category may leave out wages categories.
        /// </summary>
        public IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<WagesPayrollCategory>()
                .Select(w => new SuperannuationExemptPayrollCategorySummaryVO { PayrollCategoryId = w.RecordID, PayrollCategoryTypeEnum = SuperExemptPayrollCategoryType.Wages, Description = w.Description })
                .ToList();
        }

        public IEnumerable<TSapi> GetSuperByExemptionWages(IDataSession ds, ISuperannuationExemptPayrollCategoryRef exemption)
        {
            return Table(ds).AsEnumerable().Where(c => c.ExemptPayrollCategories.Contains(exemption)).ToList();
        }

        public bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId)
        {
            return Refers(ds, deductionPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyPayrollCategoryId)
        {
            return Refers(ds, hourlyPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId)
        {
            return Refers(ds, superannuationPayrollCategoryId);
        }

        public virtual bool IsAccountReferenced(IDataSession ds, int accountId)
        {
            return Table(ds).Any(c => c.AccountId == accountId);
        }

        /// <summary>
        /// The category of this kind whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public TSapi GetSuperannuationPayrollCategoryByName(IDataSession ds, string name)
        {
            var lower = (name ?? string.Empty).ToLower();
            return Table(ds).FirstOrDefault(c => c.Description.ToLower() == lower);
        }

        /// <summary>
        /// Whether a category of this kind is calculated from, limited by or leaves out the payroll category
        /// (payroll category ids are unique over all the kinds).
        /// </summary>
        private bool Refers(IDataSession ds, int payrollCategoryId)
        {
            return Table(ds).AsEnumerable().Any(c =>
                (c.CalculationBasisPayrollCategory != null && c.CalculationBasisPayrollCategory.PayrollCategoryId == payrollCategoryId)
                || (c.LimitPayrollCategory != null && c.LimitPayrollCategory.PayrollCategoryId == payrollCategoryId)
                || c.ExemptPayrollCategories.Any(e => e.PayrollCategoryId == payrollCategoryId));
        }
    }
}
