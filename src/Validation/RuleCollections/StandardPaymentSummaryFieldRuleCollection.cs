/*
 * Holds one error-severity rule for a standard payment summary field: the related payroll
 * categories it lists must exist, as checked by StandardPaymentSummaryFieldValidation.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.ValueObjects;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class StandardPaymentSummaryFieldRuleCollection : RuleCollection<IStandardPaymentSummaryField>
    {
        /// <summary>
        /// Targets the list of category references as a whole rather than a single id; its type
        /// argument is an IList of the standard field's own reference type.
        /// </summary>
        private static readonly string PROPERTY_RELATED_PAYROLL_CATEGORIES = ObjectDescriber.GetName<IStandardPaymentSummaryField, IList<IStandardPaymentSummaryFieldPayrollCategoryRef>>(b => b.RelatedPayrollCategories);
        
        public StandardPaymentSummaryFieldRuleCollection()
        {
            Add(new BusinessRule(StandardPaymentSummaryFieldValidation.ValidatePayrollCategoriesExist,
                                    Severity.Error, PROPERTY_RELATED_PAYROLL_CATEGORIES, "Related payroll categories do not exist.", RuleType.Default));
        }
    }
}
