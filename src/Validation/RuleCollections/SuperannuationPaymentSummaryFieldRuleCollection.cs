/*
 * Mirrors the standard payment summary field rules for a superannuation payment summary field: one
 * error-severity rule requiring the related payroll categories to exist, checked by
 * SuperannuationPaymentSummaryFieldValidation.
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
    public class SuperannuationPaymentSummaryFieldRuleCollection : RuleCollection<ISuperannuationPaymentSummaryField>
    {
        /// <summary>
        /// Same property name as the standard variant, but resolved through the superannuation
        /// interface and its own reference type, so each collection binds to its own interface.
        /// </summary>
        private static readonly string PROPERTY_RELATED_PAYROLL_CATEGORIES = ObjectDescriber.GetName<ISuperannuationPaymentSummaryField, IList<ISuperannuationPaymentSummaryFieldPayrollCategoryRef>>(b => b.RelatedPayrollCategories);
        
        public SuperannuationPaymentSummaryFieldRuleCollection()
        {
            Add(new BusinessRule(SuperannuationPaymentSummaryFieldValidation.ValidatePayrollCategoriesExist,
                                    Severity.Error, PROPERTY_RELATED_PAYROLL_CATEGORIES, "Related payroll categories do not exist.", RuleType.Default));
        }
    }
}
