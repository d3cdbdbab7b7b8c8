/*
 * Adds to the deduction payroll category service a factory that takes a gross wages category id,
 * and factories for the references that a deduction's calculation basis, limit and exemptions
 * point to. It also lists every allowable exemption as summaries rather than as full categories.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// DeductionPayrollCategory
    /// </summary>
    public interface IDeductionPayrollCategoryService : IBusinessObjectService<IDeductionPayrollCategory>
    {
        IDeductionPayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        IDeductionCalculationBasisPayrollCategoryRef GetNewDeductionCalculationBasisPayrollCategoryRef();

        IDeductionLimitPayrollCategoryRef GetNewDeductionLimitPayrollCategoryRef();

        IDeductionExemptPayrollCategoryRef GetNewDeductionExemptPayrollCategoryRef();

        IEnumerable<IDeductionExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
