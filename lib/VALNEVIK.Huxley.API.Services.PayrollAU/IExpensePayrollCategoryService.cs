using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePaymentEventService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayrollDetailService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayCategoryRegisterService;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// ExpensePayrollCategory
    /// </summary>
    public interface IExpensePayrollCategoryService : IBusinessObjectService<IExpensePayrollCategory>
    {
        IExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId);

        IExpenseCalculationBasisPayrollCategoryRef GetNewExpenseCalculationBasisPayrollCategoryRef();

        IExpenseLimitPayrollCategoryRef GetNewExpenseLimitPayrollCategoryRef();

        IExpenseExemptPayrollCategoryRef GetNewExpenseExemptPayrollCategoryRef();

        IEnumerable<IExpenseExemptPayrollCategorySummary> GetAllAllowableExemptions();
    }
}
