/*
 * Loads the rules of SaleRuleCollection into a ValidationManager for ISale on construction. The
 * attribute's type and the generic argument must stay the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleRuleCollection on ISale.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISale))]
    public class SaleValidationManager : ValidationManager<ISale>
    {
        /// <summary>
        /// The company file is handed to the base constructor, which runs first.
        /// </summary>
        public SaleValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built per manager, and only its Rules are passed on.
            AddBusinessRules(new SaleRuleCollection().Rules);
        }
    }
}
