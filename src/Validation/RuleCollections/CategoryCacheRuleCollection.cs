/*
 * Declares a rule collection for ICategoryCache entities. Its constructor adds no rules of its own
 * beyond what the base RuleCollection sets up.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using API = VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    public class CategoryCacheRuleCollection : RuleCollection<VALNEVIK.Huxley.API.Entities.ICategoryCache>
    {
        public CategoryCacheRuleCollection() : base()
        {
        }
    }
}
