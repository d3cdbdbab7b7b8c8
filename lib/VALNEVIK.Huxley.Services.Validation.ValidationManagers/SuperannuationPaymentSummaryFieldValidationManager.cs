/*
 * Loads the rules of SuperannuationPaymentSummaryFieldRuleCollection into a ValidationManager for
 * ISuperannuationPaymentSummaryField on construction. The interface named in the registration
 * attribute is the same as the generic argument, so a change to one must be made to the other as
 * well.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SuperannuationPaymentSummaryFieldRuleCollection on ISuperannuationPaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISuperannuationPaymentSummaryField))]
    public class SuperannuationPaymentSummaryFieldValidationManager : ValidationManager<ISuperannuationPaymentSummaryField>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and C# runs it fully before this
        /// body starts.
        /// </summary>
        public SuperannuationPaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh rule collection is built for every manager instance; only its Rules are
            // handed to the base, and the collection object is not kept.
            AddBusinessRules(new SuperannuationPaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
