using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IJobCache"/> business entity.
    /// </summary>
    public class JobCacheRuleCollection : RuleCollection<IJobCache>
    {
    }
}
