/*
 * A single rule for a tax line on an employee payment template. The rule passes only if the line's
 * tax payroll category id names an existing tax payroll category. The data session is passed with
 * an as-cast, so it is null when it is not a unit of work.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    internal class EmployeePaymentTemplateTaxLineValidation
    {
        public static bool TaxPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var line = (IEmployeePaymentTemplateTaxLine)businessObject;
            if (EntityValidation.EntityIdExists<ISAPITaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, line.TaxPayrollCategoryId))
            {
                return true;
            }

            // A missing category sets the not-found code.
            args.Result.Code = ValidationCodes.PayrollTaxPayrollCategoryNotFound;
            return false;
        }
    }
}
