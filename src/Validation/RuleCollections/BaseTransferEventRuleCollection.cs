/*
 * Registers two rules for IBaseTransferEvent: an Error on AccountId from
 * BaseTransferEventValidation.ValidationAccountExists, and a Warning on Amount from
 * VoidTransactionWarning whose message reports that the transaction totals zero.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BaseTransferEventRuleCollection : RuleCollection<IBaseTransferEvent>
    {
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_AMOUNT = "Amount";

		public BaseTransferEventRuleCollection()
        {
            Add(new BusinessRule(BaseTransferEventValidation.ValidationAccountExists, Severity.Error, PROPERTY_ACCOUNTID, "Account does not exist"));
            Add(new BusinessRule(BaseTransferEventValidation.VoidTransactionWarning, Severity.Warning, PROPERTY_AMOUNT, "Transaction amounts to Zero."));
        }
    }
}
