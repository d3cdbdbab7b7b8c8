/*
 * Declares the validation rules for a pay liability event tax line: one error-severity rule, built
 * in the constructor, that runs the tax payroll category existence check and reports against the
 * TaxPayrollCategoryId property.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayLiabilityEventTaxLineRuleCollection : RuleCollection<IPayLiabilityEventTaxLine>
    {
        /// <summary>
        /// Computed once per type from a lambda selecting the int property rather than written as a
        /// literal; the rule below passes this name as the property it reports on.
        /// </summary>
        private static readonly string PROPERTY_TAXPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventTaxLine, int>(e => e.TaxPayrollCategoryId);

        public PayLiabilityEventTaxLineRuleCollection()
        {
            Add(new BusinessRule(PayLiabilityEventTaxLineValidation.ValidateTaxPayrollCategoryIdExists,
                Severity.Error, PROPERTY_TAXPAYROLLCATEGORYID, "Tax Payroll Category foreign key must exist.", RuleType.Default));
        }
    }
}
