/*
 * Checks that a payroll-details expense line refers to an existing expense payroll category. The
 * id is looked up through EntityValidation.EntityIdExists within the current data session. When it
 * is not found, the rule sets the unknown-category code on args.Result and returns false.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
		
	public static class EmployeePayrollDetailsExpenseLineValidation
	{
		/// <summary>
		/// Validates the expense category exists.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateExpenseCategoryExists(Object businessObject, BusinessRuleArgs args)
		{
			IEmployeePayrollDetailsExpenseLine typedEntity = (IEmployeePayrollDetailsExpenseLine) businessObject;

			// Only expense categories are searched, so an id that belongs to another kind of
			// payroll category does not count as existing.
			Boolean entityExists = EntityValidation.EntityIdExists<ISAPIExpensePayrollCategory>(
				args.CompanyFile, 
				args.DataSession as IUnitOfWork, 
				typedEntity.ExpensePayrollCategoryId);

			if (!entityExists)
			{
				args.Result.Code = ValidationCodes.EmployeePayrollDetailsExpenseLineUnknownPayrollCategoryId;

				return false;
			}

			return true;
		}
	}
}
