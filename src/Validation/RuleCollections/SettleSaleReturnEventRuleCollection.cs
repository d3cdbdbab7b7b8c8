/*
 * Registers two error rules on SaleEventId for a settle sale return event. A common required-key
 * check comes first, followed by a sale-return validator whose message says the sale event must
 * exist.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettleSaleReturnEventRuleCollection : RuleCollection<ISettleSaleReturnEvent>
    {
        private const string PROPERTY_SALEEVENTID = "SaleEventId";

        public SettleSaleReturnEventRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_SALEEVENTID, "Sale event id required"));
            Add(new BusinessRule(SettleSaleReturnValidation.ValidateSaleEventIdExists, Severity.Error, PROPERTY_SALEEVENTID, "Sale event must exist"));
        }
    }
}
