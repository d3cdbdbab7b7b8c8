/*
 * Creates a ValidationManager bound to ICashReceiptEventLineTemplateBase: construction passes the
 * company file to the base class and then adds the Rules of a new rule collection, and the
 * attribute names that base interface as the one this manager is registered for.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventLineTemplateRuleCollection on ICashReceiptEventLineTemplateBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventLineTemplateBase))]
    public class CashReceiptEventLineTemplateValidationManager : ValidationManager<ICashReceiptEventLineTemplateBase>
    {
        /// <summary>
        /// The base constructor, given the company file, runs before this body by language rule.
        /// </summary>
        public CashReceiptEventLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once, during construction, from a collection made just for this
            // instance; nothing else in the class touches them.
            AddBusinessRules(new CashReceiptEventLineTemplateRuleCollection().Rules);
        }
    }
}
