namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
		
	/// <summary>
	/// Validation for the job reference on payroll financial lines.
	/// </summary>
	public static class EmployeePayrollDetailsFinancialLineValidation
	{
		/// <summary>
		/// Validates the job id exists.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateJobIdExists(Object businessObject, BusinessRuleArgs args)
		{
			IEmployeePayrollDetailsFinancialLine typedEntity = (IEmployeePayrollDetailsFinancialLine) businessObject;

			// A line without a JobId passes, because the job is optional.
			if (typedEntity.JobId.HasValue)
			{
				Boolean entityExists = EntityValidation.EntityIdExists<ISAPIJob>(
					args.CompanyFile, 
					args.DataSession as IUnitOfWork, 
					typedEntity.JobId.Value);

				if (!entityExists)
				{
					args.Result.Code = ValidationCodes.EmployeePayrollDetailsJobDoesNotExist;

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Validates whether this is details job because header jobs can't be used in payroll.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The args.</param>
		public static Boolean ValidateIsDetailsJob(Object businessObject, BusinessRuleArgs args)
		{
			// This rule has no EntityValidationMethod attribute, unlike ValidateJobIdExists.
			var tmp = (IEmployeePayrollDetailsFinancialLine)businessObject;

			if (tmp.JobId.HasValue)
			{
				IJob job = args.Context.GetObjectById<ISAPIJobService, IJob>(args.DataSession, tmp.JobId.Value);

				// A job that does not exist passes here. Reporting a missing job is left to
				// ValidateJobIdExists.
				if (job != null)
				{
					if (job.IsHeader)
					{
						args.Result.Code = ValidationCodes.EmployeePayrollJobIsHeader;
						return false;
					}
				}
			}

			return true;
		}
	}
}
