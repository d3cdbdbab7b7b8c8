/*
 * Validates journal lines; the registration attribute and the generic base both name IJournalLine,
 * and one rule collection is loaded during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of JournalLineRuleCollection on IJournalLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IJournalLine))]
    public class JournalLineValidationManager : ValidationManager<IJournalLine>
    {
        /// <summary>
        /// Hands companyFile to the base before the body runs.
        /// </summary>
        public JournalLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh JournalLineRuleCollection is created with no arguments, so companyFile has
            // no effect on which rules it yields; the collection object is dropped once its Rules
            // are passed to AddBusinessRules.
            AddBusinessRules(new JournalLineRuleCollection().Rules);
        }
    }
}
