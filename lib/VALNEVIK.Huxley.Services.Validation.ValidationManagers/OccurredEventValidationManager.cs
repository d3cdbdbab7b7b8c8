/*
 * Validates occurred events, an interface from the services API validation namespace, by adding
 * one rule collection's rules when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of OccurredEventRuleCollection on IOccurredEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IOccurredEvent))]
    public class OccurredEventValidationManager : ValidationManager<IOccurredEvent>
    {
        /// <summary>
        /// companyFile goes unchanged to the base constructor.
        /// </summary>
        public OccurredEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection takes no arguments and is created fresh for each manager.
            AddBusinessRules(new OccurredEventRuleCollection().Rules);
        }
    }
}
