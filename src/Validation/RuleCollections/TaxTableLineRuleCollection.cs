namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Class to provide validation rules for the <see cref="ITaxTableLine"/> entity.
    /// </summary>
    public class TaxTableLineRuleCollection : RuleCollection<ITaxTableLine>
    {
        // Property names.
        private const string PROPERTY_LOWEND = "LowEnd";

        /// <summary>
        /// Each bound is checked on its own; no rule here requires HighEnd to be at least LowEnd.
        /// </summary>
        private const string PROPERTY_HIGHEND = "HighEnd";

        private const string PROPERTY_TAXRATE = "TaxRate";

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxTableLineRuleCollection"/> class.
        /// </summary>
        public TaxTableLineRuleCollection()
        {
            // Zero passes on all three properties; only negative amounts and rates are refused.
            this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_LOWEND, "Low end amount cannot be negative.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_HIGHEND, "High end amount cannot be negative.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_TAXRATE, "Tax Rate cannot be negative.", RuleType.Validation));
        }
    }
}
