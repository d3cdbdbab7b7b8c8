/*
 * Validates a bank feed rule aggregate. The rule itself is checked first, then each of its rule
 * accounts, allocations and conditions in that order. All of these go through one validation
 * service instance created from the stored company file. Results are appended to a single list in
 * the same order, so the rule's own results come before its children's.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.BankFeeds;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( IBankFeedRule ) )]
    public class BankFeedRuleAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public BankFeedRuleAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            var bankFeedRule = (IBankFeedRule)aggregateRoot;
            List<IValidationResult> results = new List<IValidationResult>();

            // One service instance is reused for the rule and all three child collections.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile );
            results.AddRange( validationService.Validate( bankFeedRule, _companyFile, dataSession ) );

            // Each child is validated on its own. An empty collection adds nothing, and a failing
            // child does not stop the rest from being checked.
            foreach ( var bankFeedRuleAccount in bankFeedRule.BankFeedRuleAccounts )
            {
                var bankFeedRuleAccounts = validationService.Validate( bankFeedRuleAccount, _companyFile, dataSession );
                results.AddRange( bankFeedRuleAccounts );
            }

            foreach ( var bankFeedRuleAllocation in bankFeedRule.BankFeedRuleAllocations )
            {
                var bankFeedRuleAllocationResults = validationService.Validate( bankFeedRuleAllocation, _companyFile, dataSession );
                results.AddRange( bankFeedRuleAllocationResults );
            }

            foreach (var bankFeedRuleCondition in bankFeedRule.BankFeedRuleConditions)
            {
                var bankFeedRuleConditionResults = validationService.Validate( bankFeedRuleCondition, _companyFile, dataSession );
                results.AddRange( bankFeedRuleConditionResults );
            }

            // The list is empty when neither the rule nor any child produced a result.
            return results;
        }
    }
}
