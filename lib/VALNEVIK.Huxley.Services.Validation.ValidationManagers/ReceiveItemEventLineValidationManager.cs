/*
 * The attribute keys this manager to IReceiveItemEventLine. It feeds one rule set into the
 * ValidationManager base and keeps no fields.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceiveItemEventLineRuleCollection on IReceiveItemEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceiveItemEventLine))]
    public class ReceiveItemEventLineValidationManager : ValidationManager<IReceiveItemEventLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which completes before any rules are
        /// added.
        /// </summary>
        public ReceiveItemEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection is built for each instance. Its Rules reach the base, and the
            // collection is dropped.
            AddBusinessRules(new ReceiveItemEventLineRuleCollection().Rules);
        }
    }
}
