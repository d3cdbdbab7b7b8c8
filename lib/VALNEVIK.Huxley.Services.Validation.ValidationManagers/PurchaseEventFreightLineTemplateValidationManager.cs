/*
 * Loads one rule collection into the inherited ValidationManager for
 * IPurchaseEventFreightLineTemplate; no other members exist. The attribute's type must equal the
 * generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseEventFreightLineTemplateRuleCollection on IPurchaseEventFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseEventFreightLineTemplate))]
    public class PurchaseEventFreightLineTemplateValidationManager : ValidationManager<IPurchaseEventFreightLineTemplate>
    {
        /// <summary>
        /// Only the company file is taken and passed to the base constructor, which runs first.
        /// </summary>
        public PurchaseEventFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Built with no arguments, so the loaded rules do not vary by company file.
            AddBusinessRules(new PurchaseEventFreightLineTemplateRuleCollection().Rules);
        }
    }
}
