/*
 * Loads one rule collection into the inherited ValidationManager for IPaySuperannuationEvent;
 * nothing else is added. The attribute's type and the generic argument name the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaySuperannuationEventRuleCollection on IPaySuperannuationEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaySuperannuationEvent))]
    public class PaySuperannuationEventValidationManager : ValidationManager<IPaySuperannuationEvent>
    {
        /// <summary>
        /// Only the company file is needed; it goes unchanged to the base class.
        /// </summary>
        public PaySuperannuationEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A parameterless collection supplies the rules, so every instance loads the same set.
            AddBusinessRules(new PaySuperannuationEventRuleCollection().Rules);
        }
    }
}
