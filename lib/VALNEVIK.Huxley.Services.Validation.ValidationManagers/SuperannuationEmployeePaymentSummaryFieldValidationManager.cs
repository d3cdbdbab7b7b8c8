/*
 * Loads the rules of SuperannuationEmployeePaymentSummaryFieldRuleCollection into a
 * ValidationManager for ISuperannuationEmployeePaymentSummaryField when constructed. The attribute
 * and the generic argument name the same interface and must stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SuperannuationEmployeePaymentSummaryFieldRuleCollection on ISuperannuationEmployeePaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISuperannuationEmployeePaymentSummaryField))]
    public class SuperannuationEmployeePaymentSummaryFieldValidationManager : ValidationManager<ISuperannuationEmployeePaymentSummaryField>
    {
        /// <summary>
        /// The company file is passed straight to the base constructor, which runs before this
        /// body.
        /// </summary>
        public SuperannuationEmployeePaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built per manager; just its Rules are added and the collection
            // is not stored.
            AddBusinessRules(new SuperannuationEmployeePaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
