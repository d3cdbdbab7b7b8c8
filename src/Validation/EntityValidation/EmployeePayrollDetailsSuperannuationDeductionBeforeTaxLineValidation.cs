using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Container for validation associated with the <see cref="IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine" /> entity.
    /// We can add these validation methods to the <see cref="ClientRuleBinding" /> rules in the entity config,
    /// for example: c.Validates(EntityValidation.YourNewValidation), make sure you include your validation in the correct <see cref="EntityTreeValidationTypes"/>.
    /// An alternate way of creating validation is to add a YourBusinessObjectValidation.cs to this project, and to reference these methods in the <see cref="ClientRuleBinding" /> rules in the entity config.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineValidation
    {
        /// <summary>
        /// This method demonstrates expected behaviour when creating a call to EntityIdExists.
        /// In this example, the SuperannuationDeductionBeforeTaxPayrollCategoryId of the Employee Payroll Detail 
        /// is required to exist in the SuperannuationDeductionBeforeTaxPayrollCategoryRepository. 
        /// </summary>
        public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
        {
            // The entity is cast directly to the before-tax line interface, so this rule must only
            // be bound to that entity. The category id is looked up within the same company file
            // and unit of work as the rest of the save.
            if (!EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(args.CompanyFile, (IUnitOfWork)args.DataSession, ((IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine)entity).SuperannuationDeductionBeforeTaxPayrollCategoryId))
            {
                // This code is set only when the lookup fails; the success path returns true
                // without touching the result.
                args.Result.Code = ValidationCodes.PayrollAUSuperannuationCategoryBeforeTaxCategoryIdDoesNotExists;
                return false;
            }
            return true;
        }
    }
}
