/*
 * Extends the generic business object service for before-tax superannuation deduction categories
 * with factories for a new category and its calculation basis, limit and exemption references,
 * plus a query for the allowable exemptions.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionBeforeTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionBeforeTaxPayrollCategoryService : IBusinessObjectService<ISuperannuationDeductionBeforeTaxPayrollCategory>
    {
        /// <summary>
        /// Takes the id of a gross wages payroll category for the new item.
        /// </summary>
        ISuperannuationDeductionBeforeTaxPayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef();

        ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef();

        ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef();

        IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
