/*
 * Two rules for payment template job allocations. Each loads the job by JobId through
 * args.Context.GetObjectById with the job service. ValidateJobExists fails when no job is found,
 * and ValidateIsDetailsJob fails when the job is a header.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class EmployeePaymentTemplateFinancialLineJobAllocationValidation
	{
		public static bool ValidateJobExists(object businessObject, BusinessRuleArgs args)
		{
			var jobAllocation = (IEmployeePaymentTemplateFinancialLineJobAllocation)businessObject;
		    if (args.Context.GetObjectById<ISAPIJobService, IJob>(args.DataSession, jobAllocation.JobId) == null)
			{
				args.Result.Code = ValidationCodes.EmployeePaymentTemplateFinancialLineJobAllocationJobIdValidation;
				return false;
			}
			return true;
		}

		public static bool ValidateIsDetailsJob(object businessObject, BusinessRuleArgs args)
		{
			var jobAllocation = (IEmployeePaymentTemplateFinancialLineJobAllocation)businessObject;
            var job = args.Context.GetObjectById<ISAPIJobService, IJob>(args.DataSession, jobAllocation.JobId);

			// A missing job passes this rule and is left to ValidateJobExists, so this rule
			// reports only jobs that exist and are headers; each rule does its own lookup.
			if (job != null && job.IsHeader)
			{
				args.Result.Code = ValidationCodes.EmployeePaymentTemplateFinancialLineJobAllocationJobCategoriesMustBeDetails;
				return false;
			}

			return true;
		}
	}
}
