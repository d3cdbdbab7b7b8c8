/*
 * Prepares a ValidationManager for ICashReceiptEvent: the constructor gives the company file to
 * the base class and then adds the Rules of a new rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventRuleCollection on ICashReceiptEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEvent))]
    public class CashReceiptEventValidationManager : ValidationManager<ICashReceiptEvent>
    {
        /// <summary>
        /// C# finishes the base constructor, given the company file, before the rules below are
        /// added.
        /// </summary>
        public CashReceiptEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // All rules arrive in this one call, during construction only.
            AddBusinessRules(new CashReceiptEventRuleCollection().Rules);
        }
    }
}
