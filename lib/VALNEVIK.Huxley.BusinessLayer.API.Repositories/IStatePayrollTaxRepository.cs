/*
 * Declares lookups of ISAPIStatePayrollTax records on top of the generic IRepository. Three
 * queries are keyed by a payroll category reference and read through an IDataSession. A fourth
 * lists category summaries through an IUnitOfWork.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// StatePayrollTax
    /// </summary>
    public interface IStatePayrollTaxRepository : IRepository<ISAPIStatePayrollTax>
    {
        /// <summary>
        /// The three queries keyed by a category reference share one signature and differ only in
        /// the kind of category their names give: wages, deduction or superannuation.
        /// </summary>
        IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxByWages(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef);

        IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxByDeduction(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef);

        IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxBySuperannuation(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef);

        /// <summary>
        /// Takes a unit of work rather than a data session, unlike the three queries above.
        /// </summary>
        IEnumerable<IStatePayrollTaxPayrollCategorySummary> GetAllAllowableTaxablePayrollCategories(IUnitOfWork uow);
    }
}
