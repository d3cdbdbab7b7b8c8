/*
 * Checks that a payment event job allocation refers to an existing job. It reads the job
 * repository from the company file's repository factory and queries it with args.DataSession as
 * the unit of work, setting JobAllocationJobIdValidation when the lookup returns null.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation {
	public class EmployeePaymentEventFinancialLineJobAllocationValidation {
		public static bool ValidateJobExists(object businessObject, BusinessRuleArgs args) {

			var companyFile = (Services.API.Core.ISAPICompanyFile)args.CompanyFile;
			var unitOfWork = (IUnitOfWork)args.DataSession;
			// The repository is requested by the ISAPIJob type and cast to IJobRepository; the
			// cast throws if the factory returns another kind.
			var repository = (IJobRepository)companyFile.RepositoryFactory.GetRepository<ISAPIJob>();

            var jobAllocation = (IEmployeePaymentEventFinancialLineJobAllocation)businessObject;
            
			if (repository.GetItemById(unitOfWork, jobAllocation.JobId) == null) {
				args.Result.Code = ValidationCodes.JobAllocationJobIdValidation;
				return false;
			}
			return true;
		}
	}
}
