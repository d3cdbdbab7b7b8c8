/*
 * Validates general accounting events; the only behaviour is adding one rule collection's rules
 * when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of GeneralAccountingEventRuleCollection on IGeneralAccountingEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IGeneralAccountingEvent))]
    public class GeneralAccountingEventValidationManager : ValidationManager<IGeneralAccountingEvent>
    {
        /// <summary>
        /// The base constructor takes companyFile and runs first, as C# requires.
        /// </summary>
        public GeneralAccountingEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is not given companyFile, and the collection object itself is
            // dropped after its Rules are read.
            AddBusinessRules(new GeneralAccountingEventRuleCollection().Rules);
        }
    }
}
