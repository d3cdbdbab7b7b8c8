/*
 * Validates locations by adding one rule collection during construction, under the same interface
 * used as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of LocationRuleCollection on ILocation.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ILocation))]
    public class LocationValidationManager : ValidationManager<ILocation>
    {
        /// <summary>
        /// Passes companyFile to the base class, which runs first.
        /// </summary>
        public LocationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates a new LocationRuleCollection with no arguments; the collection
            // is not stored after its Rules are read.
            AddBusinessRules(new LocationRuleCollection().Rules);
        }
    }
}
