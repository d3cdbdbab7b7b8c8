/*
 * Loads the rules of TaxCodeRuleCollection into a ValidationManager for ITaxCode on construction.
 * The attribute's type and the generic argument are the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TaxCodeRuleCollection on ITaxCode.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITaxCode))]
    public class TaxCodeValidationManager : ValidationManager<ITaxCode>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public TaxCodeValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created per manager, and only its Rules are passed on.
            AddBusinessRules(new TaxCodeRuleCollection().Rules);
        }
    }
}
