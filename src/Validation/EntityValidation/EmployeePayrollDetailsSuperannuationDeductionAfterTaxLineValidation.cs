using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Container for validation associated with the <see cref="IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine" /> entity.
    /// We can add these validation methods to the <see cref="ClientRuleBinding" /> rules in the entity config,
    /// for example: c.Validates(EntityValidation.YourNewValidation), make sure you include your validation in the correct <see cref="EntityTreeValidationTypes"/>.
    /// An alternate way of creating validation is to add a YourBusinessObjectValidation.cs to this project, and to reference these methods in the <see cref="ClientRuleBinding" /> rules in the entity config.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineValidation
    {
        /// <summary>
        /// This method demonstrates expected behaviour when creating a call to EntityIdExists.
        /// In this example, the SuperannuationDeductionAfterTaxPayrollCategoryId of the Employee Payroll Detail 
        /// is required to exist in the SuperannuationDeductionAfterTaxPayrollCategoryRepository. 
        /// </summary>
        public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
        {
            // The entity is cast directly to the after-tax line interface, so binding this rule to
            // any other entity type throws an InvalidCastException rather than failing validation.
            // The error code is only set when the category id is not found for this company file
            // and data session.
            if (!EntityValidation.EntityIdExists<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(args.CompanyFile, (IUnitOfWork)args.DataSession, ((IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine)entity).SuperannuationDeductionAfterTaxPayrollCategoryId))
            {
                // Callers read this code to report why the rule failed; it is set only on the
                // failing path, so a passing call leaves any earlier code untouched.
                args.Result.Code = ValidationCodes.PayrollAUSuperannuationCategoryAfterTaxCategoryIdDoesNotExists;
                return false;
            }
            return true;
        }
    }
}
