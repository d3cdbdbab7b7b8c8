/*
 * Declares the rules for ITaxPayrollCategory: a unique-name check on Description, and two checks
 * on AccountId, one that the account exists and one that it is a liability account.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Class to provide validation rules for the <see cref="ITaxPayrollCategory"/> entity.
    /// </summary>
    public class TaxPayrollCategoryRuleCollection : RuleCollection<ITaxPayrollCategory>
    {
        /// <summary>
        /// The names come from property lambdas rather than literals, so the lambdas must compile
        /// against ITaxPayrollCategory. Both fields are static readonly, so they are computed once
        /// for the type and shared by every instance.
        /// </summary>
        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<ITaxPayrollCategory, string>(e => e.Description);
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<ITaxPayrollCategory, int?>(e => e.AccountId);

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxPayrollCategoryRuleCollection"/> class.
        /// </summary>
        public TaxPayrollCategoryRuleCollection()
        {
            this.Add(new BusinessRule(TaxPayrollCategoryValidation.ValidateNameUnique, Severity.Error, PROPERTY_DESCRIPTION, "You already have a tax category with this name.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_ACCOUNT_ID, "Account Id does not exist.", RuleType.Validation));
            // This rule uses Severity.Warning, unlike the two Error rules above it, so a
            // non-liability account is flagged as a warning rather than an error.
            this.Add(new BusinessRule(TaxPayrollCategoryValidation.IsLiabilityAccount, Severity.Warning, PROPERTY_ACCOUNT_ID, "The account for accrued taxes is usually a liability account.", RuleType.Validation));
        }
    }
}
