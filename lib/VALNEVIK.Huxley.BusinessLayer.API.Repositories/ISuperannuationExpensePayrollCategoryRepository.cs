/*
 * Extends the shared superannuation category repository for expense categories with one extra
 * query.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategoryRepository : ISuperannuationPayrollCategoryRepository<ISAPISuperannuationExpensePayrollCategory>
    {
        /// <summary>
        /// Returns the API-layer ISuperannuationExpensePayrollCategory type rather than the stored
        /// ISAPI type, read through a data session.
        /// </summary>
        IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories(IDataSession ds);
    }
}
