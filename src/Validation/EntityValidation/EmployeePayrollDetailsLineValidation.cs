/*
 * A rule requiring that the salary wages payroll category on an employee payroll details line has
 * the Salary wage type. If the line is the concrete EmployeePayrollDetailsLine carrying an updated
 * category object, that object is checked directly. Otherwise the category is looked up by id
 * through the rule context and the data session. Both paths end in one shared test that sets the
 * failure code.
 */
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePayrollDetailsLineValidation
    {
        public static bool ValidateSalaryWagesCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var line = (IEmployeePayrollDetailsLine)businessObject;
            // An updated category already on the line is used in place of the stored one, so a
            // pending change is checked without a lookup.
            if (line is EmployeePayrollDetailsLine && ((line as EmployeePayrollDetailsLine).UpdatedWagesPayrollCategory) != null)
            {
                return TestForSalaryWageType((line as EmployeePayrollDetailsLine).UpdatedWagesPayrollCategory, args);
            }

            // to figure out what the old wage category was and check if it is the currect WageType.
            var wagesCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, line.SalaryWagesPayrollCategoryId);

            return TestForSalaryWageType(wagesCategory, args);
        }

        private static bool TestForSalaryWageType(IWagesPayrollCategory payrollCategory, BusinessRuleArgs args)
        {
            // A null category, such as one the lookup did not find, fails with the same code as a
            // category of the wrong wage type.
            if (payrollCategory != null && payrollCategory.WageType == WagePayrollCategoryType.Salary)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.PayrollWagePayrollCategoryPayrollEmployeeSalaryWageCategoryNotValid;
            return false;
        }
    }
}
