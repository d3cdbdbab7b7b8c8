/*
 * Checks that an employment classification's description is not already used by another
 * classification in the company file. It fetches the repository through the company file's
 * repository factory and looks the description up by name. It fails with a duplicate-description
 * code only when a different id holds that name.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmploymentClassificationValidation
    {
        /// <summary>
        /// The company file is cast to ISAPICompanyFile to reach its repository factory, and the
        /// returned repository is cast to the classification repository interface.
        /// </summary>
        private static IEmploymentClassificationRepository GetRepository(ICompanyFile companyFileArg)
        {
            var repo = companyFileArg as ISAPICompanyFile;
            return repo.RepositoryFactory.GetRepository<ISAPIEmploymentClassification>() as IEmploymentClassificationRepository;
        }
        public static bool ValidateNameUnique(object businessObject, BusinessRuleArgs args)
        {
            var employmentClassification = (IEmploymentClassification)businessObject;
            var employmentClassificationExists = GetRepository(args.CompanyFile).GetEmploymentClassificationByName(args.DataSession, employmentClassification.Description);

            // Comparing ids lets an existing classification be saved again with its own unchanged
            // description. A null lookup means the name is free.
            if (employmentClassificationExists != null && employmentClassificationExists.Id != employmentClassification.Id)
            {
                args.Result.Code = ValidationCodes.EmploymentClassificationDescriptionLinkedAlreadyExists;
                return false;
            }

            return true;
        }
    }
}
