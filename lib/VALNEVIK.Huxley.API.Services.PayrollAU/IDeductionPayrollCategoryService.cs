using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Resources;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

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
