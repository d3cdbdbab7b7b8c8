/*
 * Sets up a ValidationManager for ICustomList, handing the company file to the base class and then
 * adding the Rules of a newly created rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CustomListRuleCollection on ICustomList.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICustomList))]
    public class CustomListValidationManager : ValidationManager<ICustomList>
    {
        /// <summary>
        /// C# completes the base constructor, which takes the company file, before this body.
        /// </summary>
        public CustomListValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added here once, from a collection made only for this manager.
            AddBusinessRules(new CustomListRuleCollection().Rules);
        }
    }
}
