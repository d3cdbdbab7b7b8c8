namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// The HourlyGroupPayrollCategory Rule Collection.
    /// </summary>
    public class HourlyGroupPayrollCategoryRuleCollection : RuleCollection<IHourlyGroupPayrollCategory>
    {
       
    }
}
