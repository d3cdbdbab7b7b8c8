/*
 * Validation manager for IAddress objects, with business rules supplied by an
 * AddressRuleCollection created in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IAddress))]
    public class AddressValidationManager : ValidationManager<IAddress>
    {
        /// <summary>
        /// Matches exactly the single-ICompanyFile signature that the reflective factory needs.
        /// </summary>
        public AddressValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AddressRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
