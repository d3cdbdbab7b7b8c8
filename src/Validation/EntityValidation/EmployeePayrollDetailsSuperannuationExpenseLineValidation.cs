using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Container for validation associated with the <see cref="IEmployeePayrollDetailsSuperannuationExpenseLine" /> entity.
    /// We can add these validation methods to the <see cref="ClientRuleBinding" /> rules in the entity config,
    /// for example: c.Validates(EntityValidation.YourNewValidation), make sure you include your validation in the correct <see cref="EntityTreeValidationTypes"/>.
    /// An alternate way of creating validation is to add a YourBusinessObjectValidation.cs to this project, and to reference these methods in the <see cref="ClientRuleBinding" /> rules in the entity config.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationExpenseLineValidation
    {
        /// <summary>
        /// This method demonstrates expected behaviour when creating a call to EntityIdExists.
        /// In this example, the SuperannuationExpensePayrollCategoryId of the Employee Payroll Detail 
        /// is required to exist in the SuperannuationExpensePayrollCategoryRepository. 
        /// </summary>
        public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
        {
            // The category looked up here is the superannuation expense category, yet the error
            // code below names contributions; the id is checked against the current company file
            // and unit of work.
            if (!EntityValidation.EntityIdExists<ISAPISuperannuationExpensePayrollCategory>(args.CompanyFile, (IUnitOfWork)args.DataSession, ((IEmployeePayrollDetailsSuperannuationExpenseLine)entity).SuperannuationExpensePayrollCategoryId))
            {
                // Set only on failure, so the caller can tell this rule's rejection apart from
                // other rules on the same line.
                args.Result.Code = ValidationCodes.PayrollAUSuperannuationCategoryContributionsCategoryIdDoesNotExists;
                return false;
            }
            return true;
        }
    }
}
