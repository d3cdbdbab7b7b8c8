namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.API.Enums.Payroll;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.BusinessLayer.Entities;
	using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
	using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
		
	/// <summary>
	/// Validation for hourly wages lines on employee payroll details.
	/// </summary>
	public static class EmployeePayrollDetailsHourlyWagesLineValidation
	{
		/// <summary>
		/// Validates the hourly wages category exists.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateHourlyWagesCategoryExists(Object businessObject, BusinessRuleArgs args)
		{
			var typedEntity = (IEmployeePayrollDetailsHourlyWagesLine) businessObject;

			// A category already attached to the line in memory is preferred over a lookup by id,
			// so a pending change is validated rather than the stored value.
			if (typedEntity is EmployeePayrollDetailsHourlyWagesLine 
				&& (typedEntity as EmployeePayrollDetailsHourlyWagesLine).UpdatedWagesPayrollCategory != null)
			{
				return TestForSalaryWageType((typedEntity as EmployeePayrollDetailsHourlyWagesLine).UpdatedWagesPayrollCategory, args);
			}
			else
			{				
				// A missing category comes back here as null and fails in TestForSalaryWageType
				// with the unknown-category code.
				IWagesPayrollCategory payrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(
					args.DataSession,
					typedEntity.HourlyWagesPayrollCategoryId);

				return TestForSalaryWageType(payrollCategory, args);
			}
		}

		/// <summary>
		/// Tests for the hourly wage type of the line's category.
		/// </summary>
		/// <param name="payrollCategory">The payroll category.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		private static Boolean TestForSalaryWageType(IWagesPayrollCategory payrollCategory, BusinessRuleArgs args)
		{
			// Only a category whose WageType is Hourly passes. Any other wage type, or a null
			// category, reports the unknown-category code.
			if (payrollCategory != null && payrollCategory.WageType == WagePayrollCategoryType.Hourly)
			{
				return true;
			}
			else
			{
				args.Result.Code = ValidationCodes.EmployeePayrollDetailsHourlyWagesLineUnknownPayrollCategoryId;

				return false;
			}
		}
	}
}
