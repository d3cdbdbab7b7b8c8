using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionAfterTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionAfterTaxPayrollCategoryService : IBusinessObjectService<ISuperannuationDeductionAfterTaxPayrollCategory>
    {
        ISuperannuationDeductionAfterTaxPayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef();

        ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef();

        ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef();

        IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
