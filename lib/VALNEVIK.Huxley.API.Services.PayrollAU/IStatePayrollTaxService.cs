/*
 * Extends the generic business object service for state payroll tax with a factory for a payroll
 * category reference and a query for the payroll categories allowed as taxable.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// StatePayrollTax
    /// </summary>
    public interface IStatePayrollTaxService : IBusinessObjectService<IStatePayrollTax>
    {
        IStatePayrollTaxPayrollCategoryRef GetNewStatePayrollTaxPayrollCategoryRef();

        IEnumerable<IStatePayrollTaxPayrollCategorySummary> GetAllAllowableTaxablePayrollCategories();
    }
}
