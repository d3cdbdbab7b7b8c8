/*
 * Validates ITransferMoneyEvent objects for a company file, using the rules of
 * TransferMoneyEventRuleCollection added to the base ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TransferMoneyEventRuleCollection on ITransferMoneyEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITransferMoneyEvent))]
    public class TransferMoneyEventValidationManager : ValidationManager<ITransferMoneyEvent>
    {
        public TransferMoneyEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rules are added once per manager, from a collection built just for it, after the
            // base constructor has run.
            AddBusinessRules(new TransferMoneyEventRuleCollection().Rules);
        }
    }
}
