/*
 * The attribute registers this manager against IPurchaseQuoteItemLineTemplate. It has no fields of
 * its own beyond those ValidationManager holds.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteItemLineTemplateRuleCollection on IPurchaseQuoteItemLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteItemLineTemplate))]
    public class PurchaseQuoteItemLineTemplateValidationManager : ValidationManager<IPurchaseQuoteItemLineTemplate>
    {
        /// <summary>
        /// The base constructor takes the company file ahead of rule registration.
        /// </summary>
        public PurchaseQuoteItemLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own rule collection and passes on only its Rules. The
            // collection object is not stored in this class.
            AddBusinessRules(new PurchaseQuoteItemLineTemplateRuleCollection().Rules);
        }
    }
}
