/*
 * Adds one Error rule for ITransferEventLine that runs ValidationTaxIsCollected and reports a
 * failure against the line's TaxTransaction property.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.BusinessLayer.API;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// TransferEventLine rules
    /// </summary>
    public class TransferEventLineRuleCollection : RuleCollection<ITransferEventLine>
    {
        /// <summary>
        /// The reported property is TaxTransaction, not IsCollected, even though the message speaks
        /// of IsCollected, so the error is tied to the tax transaction as a whole.
        /// </summary>
        private const string PROPERTY_LINE_TAX = "TaxTransaction";

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferEventLineRuleCollection"/> class.
        /// </summary>
        public TransferEventLineRuleCollection()
        {
            this.Add(new BusinessRule(TransferEventLineValidation.ValidationTaxIsCollected, Severity.Error, PROPERTY_LINE_TAX, "IsCollected not valid", RuleType.Validation));
        }
    }
}
