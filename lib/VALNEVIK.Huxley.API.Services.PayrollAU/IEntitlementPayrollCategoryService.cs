/*
 * Extends the generic business object service for entitlement payroll categories with factories
 * for a new category and its calculation basis and exemption references, plus a query for the
 * allowable exemptions.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EntitlementPayrollCategory
    /// </summary>
    public interface IEntitlementPayrollCategoryService : IBusinessObjectService<IEntitlementPayrollCategory>
    {
        /// <summary>
        /// Takes the id of a gross hourly payroll category for the new item.
        /// </summary>
        IEntitlementPayrollCategory GetNewItem(int grossHourlyPayrollCategoryId);

        IEntitlementCalculationBasisPayrollCategoryRef GetNewCalculationBasisPayrollCategoryRef();

        IEntitlementExemptPayrollCategoryRef GetNewExemptionPayrollCategoryRef();

        IEnumerable<IEntitlementExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
