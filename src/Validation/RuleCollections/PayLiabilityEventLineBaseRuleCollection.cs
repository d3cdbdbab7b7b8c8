namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// The PayLiabilityEventLineBase RuleCollection
    /// </summary>
    public class PayLiabilityEventLineBaseRuleCollection : RuleCollection<IPayLiabilityEventLineBase>
    {
    }
}
