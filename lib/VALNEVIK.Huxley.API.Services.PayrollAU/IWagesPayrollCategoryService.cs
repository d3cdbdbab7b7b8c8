using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// WagesPayrollCategory
    /// </summary>
    public interface IWagesPayrollCategoryService : IBusinessObjectService<IWagesPayrollCategory>
    {
        decimal RecalculateStandardPay(IEmployeePayrollDetailsHourlyWagesLine hourlyWagesLine, IWagesPayrollCategory item, IEmployeePayrollDetails employeePayrollDetail);

        IEnumerable<IValidationResult> PreUpdateValidation(IWagesPayrollCategory entity);

        IWagesExemptPayrollCategoryRef GetNewWagesExemptPayrollCategoryRef();

        IWagesPayrollCategory GetNewSystemItem(bool salaryWagesPayrollCategory);

        IWagesPayrollCategory GetNewHourlyWagesItem();

        IEnumerable<IWagesExemptPayrollCategorySummary> GetAllAllowableExemptions();

        IEnumerable<IWagesPayrollCategory> GetAllHourlyWages();

        IWagesPayrollCategory GetSystemHourlyWages();

        IWagesPayrollCategory GetSystemSalaryWages();
    }
}
