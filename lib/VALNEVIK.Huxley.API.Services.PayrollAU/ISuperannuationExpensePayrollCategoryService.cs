using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Linq;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategoryService : IBusinessObjectService<ISuperannuationExpensePayrollCategory>
    {
        IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories();

        void UpdateSuperRatesForPayrollCategories(IDictionary<int, decimal> payrollCategoriesWithRates);

        ISuperannuationExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef();

        ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef();

        ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef();

        IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
