/*
 * Validates pay bill events by adding one rule collection's rules when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayBillEventRuleCollection on IPayBillEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayBillEvent))]
    public class PayBillEventValidationManager : ValidationManager<IPayBillEvent>
    {
        /// <summary>
        /// companyFile is forwarded to the base constructor, which runs first.
        /// </summary>
        public PayBillEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection is built per manager without the company file and is not
            // stored.
            AddBusinessRules(new PayBillEventRuleCollection().Rules);
        }
    }
}
