/*
 * A single rule that requires an employee payment template line to reference a wages payroll
 * category of the Salary type. It loads the category by PayrollCategoryId through the wages
 * category service and fails with the invalid-category code otherwise.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Payroll;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for the EmployeePaymentTemplateLine
    /// </summary>
    public static class EmployeePaymentTemplateLineValidation
    {         
        public static Boolean ValidateSalaryWagePayrollCategoryExists(Object businessObject, BusinessRuleArgs args)
        {
            var line = (IEmployeePaymentTemplateLine)businessObject;

            // GetObjectById returns null when no wages category has this id, which the following
            // check treats as invalid.
            var payrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, line.PayrollCategoryId);            

            // A missing category and a wage category of any non-Salary type both fail with the
            // same code, so the caller cannot tell the two cases apart.
            if (payrollCategory == null || payrollCategory.WageType != WagePayrollCategoryType.Salary)
            {
                args.Result.Code = ValidationCodes.EmployeePaymentTemplateSalaryWageInvalidCategory;
                return false;
            }

            return true;
        }
    }
}
