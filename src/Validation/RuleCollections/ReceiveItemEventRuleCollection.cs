/*
 * Groups the checks run on a receive-item event as a whole: a liability account must be set, and
 * received quantities are tested against ordered quantities and against stock. None of these rules
 * passes a RuleType, so all four take the BusinessRule constructor's default rather than SaveOnly.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceiveItemEventRuleCollection : RuleCollection<IReceiveItemEvent>
    {
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";
        private const string PROPERTY_ACCOUNTID = "AccountId";

        public ReceiveItemEventRuleCollection()
        {
            Add(new BusinessRule(ReceiveItemEventValidation.ValidationLiabilityAccountWarning, Severity.Error, PROPERTY_ACCOUNTID, "There is no liability account set"));
            Add(new BusinessRule(ReceiveItemEventValidation.ValidateOrderedAgainstReceivedQuantity, Severity.Error, PROPERTY_LINE_UNITCOUNT, "Total quantity received cannot go below zero."));
            // Insufficient stock is an Error, while the negative-inventory rule on the same
            // UnitCount name below is only a Warning.
            Add(new BusinessRule(ReceiveItemEventValidation.ValidateUnitCount, Severity.Error, PROPERTY_LINE_UNITCOUNT, "Insufficient Stock"));
            Add(new BusinessRule(ReceiveItemEventValidation.ValidateUnitCountForNegativeInventory, Severity.Warning, PROPERTY_LINE_UNITCOUNT, "Recording Negative Inventory"));
        }
    }
}
