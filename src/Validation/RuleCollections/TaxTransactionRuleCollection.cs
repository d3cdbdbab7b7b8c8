/*
 * Sets the rules for ITaxTransaction against three properties whose names are taken from lambdas
 * over the interface. The tax-code checks hang on TaxCodeId and IsCollected, and the account check
 * hangs on the Component collection.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Tax transaction rules
    /// </summary>
    public class TaxTransactionRuleCollection : RuleCollection<ITaxTransaction>
    {
        /// <summary>
        /// These are instance fields, so the names are rebuilt for each new collection. Field
        /// initializers run before the constructor body, which is why the Add calls below can
        /// already use them.
        /// </summary>
        private readonly string PROPERTY_COMPONENT_ACCOUNTID = ObjectDescriber.GetName<ITaxTransaction, System.Collections.Generic.IEnumerable<ITaxTransactionComponent>>(e => e.Component);

        private readonly string PROPERTY_ISCOLLECTED = ObjectDescriber.GetName<ITaxTransaction, bool>(e => e.IsCollected);

        private readonly string PROPERTY_TAXCODEID = ObjectDescriber.GetName<ITaxTransaction, int>(e => e.TaxCodeId);

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxTransactionRuleCollection"/> class.
        /// </summary>
        public TaxTransactionRuleCollection()
        {
            this.Add(new BusinessRule(EntityValidation.TaxTransactionValidation.ValidationComponentAccount, Severity.Error, this.PROPERTY_COMPONENT_ACCOUNTID, "AccountId must be for a postable account", RuleType.Validation));
            // The same ValidationTaxCodeIsCollected handler is added twice with the same message,
            // once for IsCollected and once for TaxCodeId, so the check is attached to both
            // properties.
            this.Add(new BusinessRule(EntityValidation.TaxTransactionValidation.ValidationTaxCodeIsCollected, Severity.Error, this.PROPERTY_ISCOLLECTED, "Tax code must be collected", RuleType.Validation));
            this.Add(new BusinessRule(EntityValidation.TaxTransactionValidation.ValidationTaxCodeIsCollected, Severity.Error, this.PROPERTY_TAXCODEID, "Tax code must be collected", RuleType.Validation));
            this.Add(new BusinessRule(EntityValidation.TaxTransactionValidation.ValidationTaxCodeExists, Severity.Error, this.PROPERTY_TAXCODEID, "Tax code must exist", RuleType.Validation));
        }
    }
}
