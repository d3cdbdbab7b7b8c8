/*
 * Checks that a user-defined entitlement line on payroll details refers to an existing entitlement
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
		
	public static class EmployeePayrollDetailsUserDefinedEntitlementLineValidation
	{
		/// <summary>
		/// Validates the entitlement category exists.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateEntitlementCategoryExists(Object businessObject, BusinessRuleArgs args)
		{
			IEmployeePayrollDetailsUserDefinedEntitlementLine typedEntity = (IEmployeePayrollDetailsUserDefinedEntitlementLine) businessObject;

			Boolean entityExists = EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(
				args.CompanyFile, 
				args.DataSession as IUnitOfWork, 
				typedEntity.EntitlementPayrollCategoryId);

			// The failure reuses the code of the ordinary entitlement line, so callers cannot tell
			// the two line kinds apart by the code alone.
			if (!entityExists)
			{
				args.Result.Code = ValidationCodes.EmployeePayrollDetailsEntitlementLineUnknownPayrollCategoryId;

				return false;
			}

			return true;
		}
	}
}
