using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IIBoxSuperannuationFund"/> business entity.
    /// </summary>
    public class IBoxSuperannuationFundRuleCollection : RuleCollection<IIBoxSuperannuationFund> 
    {
    }
}
