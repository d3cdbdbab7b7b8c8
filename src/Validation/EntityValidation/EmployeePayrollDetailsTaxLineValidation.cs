/*
 * A single rule requiring that the tax payroll category on an employee payroll details tax line
 * exists. The check goes through EntityValidation.EntityIdExists, using the company file and the
 * data session cast with as. A missing category sets its own not-found code.
 */
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePayrollDetailsTaxLineValidation
    {
        public static bool ValidateTaxCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var line = (IEmployeePayrollDetailsTaxLine) businessObject;
            if (!EntityValidation.EntityIdExists<ISAPITaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, line.TaxPayrollCategoryId))
            {
                args.Result.Code = ValidationCodes.PayrollTaxesAgainstEmployeePayrollDetailsTaxPayrollCategoryNotFound;
                return false;
            }

            return true;
        }
    }
}
