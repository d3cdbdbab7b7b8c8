/*
 * Checks that a user-defined deduction line on payroll details refers to an existing deduction
 * payroll category. The id is looked up through EntityValidation.EntityIdExists within the current
 * data session, and the rule returns false when it is missing.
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
	
	public static class EmployeePayrollDetailsUserDefinedDeductionLineValidation
	{
		/// <summary>
		/// Validates the deduction category id exists.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateDeductionCategoryExists(Object businessObject, BusinessRuleArgs args)
		{
			IEmployeePayrollDetailsUserDefinedDeductionLine typedEntity = (IEmployeePayrollDetailsUserDefinedDeductionLine) businessObject;

			Boolean entityExists = EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(
				args.CompanyFile, 
				args.DataSession as IUnitOfWork, 
				typedEntity.DeductionPayrollCategoryId);

			// The failure reuses the code of the ordinary deduction line, so callers cannot tell
			// the two line kinds apart by code alone.
			if (!entityExists)
			{
				args.Result.Code = ValidationCodes.EmployeePayrollDetailsDeductionLineUnknownPayrollCategoryId;

				return false;
			}

			return true;
		}
	}
}
