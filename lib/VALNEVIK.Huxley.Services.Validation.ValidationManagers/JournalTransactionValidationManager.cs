/*
 * Validates journal transactions, the parent of the journal lines handled by their own manager, by
 * loading one rule collection at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of JournalTransactionRuleCollection on IJournalTransaction.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IJournalTransaction))]
    public class JournalTransactionValidationManager : ValidationManager<IJournalTransaction>
    {
        /// <summary>
        /// companyFile goes unchanged to the base constructor.
        /// </summary>
        public JournalTransactionValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The parameterless rule collection is recreated for each manager instance, and only
            // its Rules are kept past this call.
            AddBusinessRules(new JournalTransactionRuleCollection().Rules);
        }
    }
}
