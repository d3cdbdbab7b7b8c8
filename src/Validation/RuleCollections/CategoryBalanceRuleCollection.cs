/*
 * Lists the server-only Error rules for an ICategoryBalance entity: its account id must exist and
 * be of a supported account type, and its category id must exist. The checks themselves live in
 * CategoryBalanceValidation, and this class only binds them to property names, severities and
 * messages.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using API = VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    /// <summary>
    /// Rule collection for the Category Balance entity
    /// </summary>
    public class CategoryBalanceRuleCollection : RuleCollection<VALNEVIK.Huxley.API.Entities.ICategoryBalance>
    {
        /// <summary>
        /// The names are read from lambdas through ObjectDescriber.GetName and computed once per
        /// type. Renaming AccountId or CategoryId on ICategoryBalance therefore fails to compile
        /// here.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNTID = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.ICategoryBalance, int>(r => r.AccountId);
        private static readonly string PROPERTY_CATEGORYID = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.ICategoryBalance, int>(r => r.CategoryId);

        public CategoryBalanceRuleCollection()
            : base()
        {
            this.Add(new BusinessRule(CategoryBalanceValidation.AccountIdExists, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CategoryBalanceValidation.CheckAccountType, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account type is not supported.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CategoryBalanceValidation.CategoryIdExists, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORYID, "Category Id must exist", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
        }
    }
}
