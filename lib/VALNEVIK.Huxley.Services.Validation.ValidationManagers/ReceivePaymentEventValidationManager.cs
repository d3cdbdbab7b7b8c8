/*
 * The attribute pairs this manager with IReceivePaymentEvent. It supplies one rule set to
 * ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceivePaymentEventRuleCollection on IReceivePaymentEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceivePaymentEvent))]
    public class ReceivePaymentEventValidationManager : ValidationManager<IReceivePaymentEvent>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor, which runs before the body.
        /// </summary>
        public ReceivePaymentEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is built per construction. Its Rules go to the base, and the
            // collection itself is not kept.
            AddBusinessRules(new ReceivePaymentEventRuleCollection().Rules);
        }
    }
}
