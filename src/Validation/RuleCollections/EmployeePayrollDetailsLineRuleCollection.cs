/*
 * Registers one High-severity rule on an employee payroll details line, checking through
 * EmployeePayrollDetailsLineValidation that its salary and wages payroll category exists.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.ValueObjects.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Data.Core.EntityConversion;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.EntityValidation.Payroll;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
		public class EmployeePayrollDetailsLineRuleCollection : RuleCollection<IEmployeePayrollDetailsLine>
		{
				#region Compile time constants
				/// <summary>
				/// Unlike the lambda-derived keys in the other collections, this key is a literal
				/// string. The compiler does not check it against any member, so it must be kept in
				/// step with the property name by hand.
				/// </summary>
				private const string PROPERTY_SALARYWAGES_PAYROLL_CATEGORYID
						= "SalaryWagesPayrollCategoryId";
				#endregion

				public EmployeePayrollDetailsLineRuleCollection()
				{
						this.Add(new BusinessRule(EmployeePayrollDetailsLineValidation.ValidateSalaryWagesCategoryExists,
								Severity.High,
								PROPERTY_SALARYWAGES_PAYROLL_CATEGORYID,
								"Salary Wages payroll category does not exist."));
				}
		}
}
