namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
		
	/// <summary>
	/// Validation for electronic reporting data templates.
	/// </summary>
	public static class ElectronicReportingSpecificationDataTemplateValidation
	{	
		/// <summary>
		/// Validates the lines exist.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.Save)]
		public static Boolean ValidateLinesExist(Object businessObject, BusinessRuleArgs args)
		{
			var entity = (IElectronicReportingSpecificationDataTemplate) businessObject;

			// This runs on save only, so a template may have no lines while it is being built.
			if (entity.Lines.Count < 1)
			{
				args.Result.Code = ValidationCodes.ElectronicReportingSpecificationTemplateAtLeastOneLine;

				return false;
			}

			return true;
		}
	}
}
