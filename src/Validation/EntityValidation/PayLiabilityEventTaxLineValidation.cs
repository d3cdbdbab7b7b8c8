using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the tax payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventTaxLineValidation
    {
        /// <summary>
        /// Checks that the tax payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateTaxPayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // The tax category type selects the repository; the id extraction and error code come
            // from the generic helper.
            return EntityValidation.EntityIdExistsValidate<ISAPITaxPayrollCategory>(businessObject, args);
        }
    }
}
