/*
 * Loads the rules of SaleQuoteLineTemplateRuleCollection into a ValidationManager for
 * ISaleQuoteLineTemplate on construction. The attribute's type and the generic argument are the
 * same interface and must stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteLineTemplateRuleCollection on ISaleQuoteLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteLineTemplate))]
    public class SaleQuoteLineTemplateValidationManager : ValidationManager<ISaleQuoteLineTemplate>
    {
        /// <summary>
        /// The company file is handed unchanged to the base constructor, which runs first.
        /// </summary>
        public SaleQuoteLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh rule collection is created per manager, and only its Rules reach the base.
            AddBusinessRules(new SaleQuoteLineTemplateRuleCollection().Rules);
        }
    }
}
