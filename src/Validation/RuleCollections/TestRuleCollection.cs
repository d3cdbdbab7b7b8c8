namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Services.Validation.ValidationManagers;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Class to provide validation rules for the <see cref="IValidationTestObject"/> entity.
    /// </summary>
    internal class TestRuleCollection : BusinessRuleCollection<IValidationTestObject>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestRuleCollection"/> class.
        /// </summary>
        public TestRuleCollection()
        {
            // This collection derives from BusinessRuleCollection rather than RuleCollection and
            // is internal.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, "Identifier", "Category ID may not be blank.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, "Memo", "Maximum number of characters for Memo", RuleType.Validation));
        }
    }
}
