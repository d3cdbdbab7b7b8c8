/*
 * Extends the generic business object service for superannuation expense categories with the same
 * new-item, reference and exemption members as the two superannuation deduction services, plus a
 * query for superannuation guarantee categories and a bulk rate update.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategoryService : IBusinessObjectService<ISuperannuationExpensePayrollCategory>
    {
        IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories();

        /// <summary>
        /// The dictionary maps a payroll category id to a decimal rate; because it is keyed by id,
        /// each category can appear only once per call.
        /// </summary>
        void UpdateSuperRatesForPayrollCategories(IDictionary<int, decimal> payrollCategoriesWithRates);

        ISuperannuationExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef();

        ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef();

        ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef();

        IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
