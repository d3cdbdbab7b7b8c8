using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventRuleCollection on ISaleEvent, its layout rule included (a sale that is saved has
    /// its layout; only a template being converted has none yet).
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEvent))]
    public class SaleEventValidationManager : ValidationManager<ISaleEvent>
    {
        public SaleEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new SaleEventRuleCollection(true).Rules);
        }
    }
}
