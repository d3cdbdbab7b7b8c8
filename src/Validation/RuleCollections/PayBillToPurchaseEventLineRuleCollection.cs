/*
 * Rules for a pay-bill line that points at a purchase event. The constructor adds three error
 * rules: PurchaseEventId must be present, and both it and JobId must not be updated. Property
 * names come from lambdas once, when the class is initialised.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayBillToPurchaseEventLineRuleCollection : RuleCollection<IPayBillToPurchaseEventLine>
    {
        /// <summary>
        /// PurchaseEventId is named as int while JobId is int?; no rule in this collection requires
        /// JobId, which is only guarded against change.
        /// </summary>
        private static readonly string PROPERTY_PURCHASEEVENTID = ObjectDescriber.GetName<IPayBillToPurchaseEventLine, int>(b => b.PurchaseEventId);
        private static readonly string PROPERTY_JOBID = ObjectDescriber.GetName<IPayBillToPurchaseEventLine, int?>(b => b.JobId);

        public PayBillToPurchaseEventLineRuleCollection()
        {
            Add(new BusinessRule(
                  new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                  Severity.Error,
                  PROPERTY_PURCHASEEVENTID,
                  "PurchaseEventId required.",
                  RuleType.Default
              ));

            // Two rules share PurchaseEventId, first presence through the shared
            // ForeignKeyRequired handler and then this entity-specific update guard.
            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillToPurchaseEventLineValidation.PurchaseEventIdNotUpdatable),
                   Severity.Error,
                   PROPERTY_PURCHASEEVENTID,
                   "PurchaseEventId not updatable.",
                   RuleType.Default
                ));

            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillToPurchaseEventLineValidation.JobIdNotUpdatable),
                   Severity.Error,
                   PROPERTY_JOBID,
                   "JobId not updatable.",
                   RuleType.Default
                ));

        }
    }
}
