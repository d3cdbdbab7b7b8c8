namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.BusinessLayer.API;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Business rules specific to the <see cref="ITaxableLine"/> type.
    /// </summary>
    public class TaxableLineRuleCollection : RuleCollection<ITaxableLine>
    {
        // Property names.
        private const string PROPERTY_TAXCODEID = "TaxCodeId";

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxableLineRuleCollection"/> class.
        /// </summary>
        public TaxableLineRuleCollection()
        {
            // This rule reports a fixed validation code, so callers can match the failure by code
            // rather than by message text.
            this.Add(new BusinessRule(TaxableLineValidation.ValidationTaxCodeExists, Severity.Error, PROPERTY_TAXCODEID, "Tax code no longer exists.", RuleType.Validation, HuxleyValidationCodes.InvalidTaxCodeId, false));
        }
    }
}
