/*
 * The attribute ties this manager to IReceivePaymentEventLineBase. It holds no state and relies on
 * ValidationManager for all but its rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceivePaymentEventLineBaseRuleCollection on IReceivePaymentEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceivePaymentEventLineBase))]
    public class ReceivePaymentEventLineBaseValidationManager : ValidationManager<IReceivePaymentEventLineBase>
    {
        /// <summary>
        /// The base receives the company file before this body registers rules.
        /// </summary>
        public ReceivePaymentEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and passes only its Rules to
            // AddBusinessRules. The collection is then released.
            AddBusinessRules(new ReceivePaymentEventLineBaseRuleCollection().Rules);
        }
    }
}
