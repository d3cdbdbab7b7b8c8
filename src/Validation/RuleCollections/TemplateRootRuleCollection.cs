namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;

    /// <summary>
    /// Template root rules
    /// </summary>
    public class TemplateRootRuleCollection : RuleCollection<ITemplateRoot>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateRootRuleCollection"/> class.
        /// </summary>
        public TemplateRootRuleCollection()
        {
        }
    }
}
