/*
 * Validation manager for IBaseInventoryBasedEvent; its constructor loads the business rules of a
 * BaseInventoryBasedEventRuleCollection into the base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBaseInventoryBasedEvent))]
    public class BaseInventoryBasedEventValidationManager : ValidationManager<IBaseInventoryBasedEvent>
    {
        /// <summary>
        /// The factory builds it through this one-ICompanyFile constructor, the only shape
        /// GetValidationManagerConstructor accepts.
        /// </summary>
        public BaseInventoryBasedEventValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BaseInventoryBasedEventRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
