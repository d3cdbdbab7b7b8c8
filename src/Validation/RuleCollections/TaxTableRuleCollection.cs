namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Class to provide validation rules for the <see cref="ITaxTable"/> entity.
    /// </summary>
    public class TaxTableRuleCollection : RuleCollection<ITaxTable>
    {
        // Property names.
        private const string PROPERTY_DESCRIPTION = "Description";

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxTableRuleCollection"/> class.
        /// </summary>
        public TaxTableRuleCollection()
        {
            // A blank Description fails this rule, even though the message says it "does not
            // exist".
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_DESCRIPTION, "Description does not exist.", RuleType.Validation));
        }
    }
}
