/*
 * Validates IBankPaymentDetails values with rules from a BankPaymentDetailsRuleCollection created
 * when the manager is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankPaymentDetails))]
    public class BankPaymentDetailsValidationManager : ValidationManager<IBankPaymentDetails>
    {
        /// <summary>
        /// A new manager, and therefore a new rule collection, is made for each factory request.
        /// </summary>
        public BankPaymentDetailsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankPaymentDetailsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
