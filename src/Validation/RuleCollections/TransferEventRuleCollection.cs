/*
 * Adds one Error rule for ITransferEvent that runs ValidationCardExists and reports a missing card
 * against CardId.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Transfer Event rules
    /// </summary>
    public class TransferEventRuleCollection : RuleCollection<ITransferEvent>
    {
        /// <summary>
        /// Unlike the other constants here, this one is Pascal-cased, but the value "CardId" must
        /// still match the property name on ITransferEvent exactly.
        /// </summary>
        private const string PropertyCardId = "CardId";

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferEventRuleCollection"/> class.
        /// </summary>
        public TransferEventRuleCollection()
        {
            this.Add(new BusinessRule(TransferEventValidation.ValidationCardExists, Severity.Error, PropertyCardId, "Card does not exist", RuleType.Validation));
        }
    }
}
