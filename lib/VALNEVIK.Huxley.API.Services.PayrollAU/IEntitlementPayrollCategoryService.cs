using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EntitlementPayrollCategory
    /// </summary>
    public interface IEntitlementPayrollCategoryService : IBusinessObjectService<IEntitlementPayrollCategory>
    {
        IEntitlementPayrollCategory GetNewItem(int grossHourlyPayrollCategoryId);

        IEntitlementCalculationBasisPayrollCategoryRef GetNewCalculationBasisPayrollCategoryRef();

        IEntitlementExemptPayrollCategoryRef GetNewExemptionPayrollCategoryRef();

        IEnumerable<IEntitlementExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
