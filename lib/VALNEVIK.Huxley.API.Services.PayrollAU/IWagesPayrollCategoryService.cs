/*
 * Declares the wages payroll category service: standard pay recalculation for an hourly wages
 * line, validation before update, factories for new items and exemption references, and getters
 * for all hourly wages and for the system hourly and salary categories.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// WagesPayrollCategory
    /// </summary>
    public interface IWagesPayrollCategoryService : IBusinessObjectService<IWagesPayrollCategory>
    {
        /// <summary>
        /// Takes the hourly wages line, the wages category and the employee's payroll details, and
        /// returns the recalculated standard pay as a decimal.
        /// </summary>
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
