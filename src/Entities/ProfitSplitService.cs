/*
 * Lists the equity accounts that profit splits use, together with every ancestor account above
 * them. The lookup service supplies all account lookups, filtered to Equity. A repository built
 * directly on the product profile supplies the used account ids. The used equity accounts are
 * collected first, then FillAllParents adds parents until a pass adds none.
 */
#region

using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Services.Core;
using VALNEVIK.Huxley.Presentation.API;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;

#endregion

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IProfitSplitService))]
    [EndpointContract(typeof(IProfitSplitService))]
    public class ProfitSplitService : BusinessObjectService<IProfitSplit, IProfitSplit>, IProfitSplitService
    {
        public ProfitSplitService(ICompanyFile cf) : base(cf)
        {
        }

        public IEnumerable<IAccountLookup> GetAllUsedAccounts()
        {
            // Order of the result: used accounts in lookup order, then ancestors in the order they
            // are found.
            var itemsToReturn = new List<IAccountLookup>();
            var allequityAccounts = CompanyFile.Application.CreateService<IPresentationLookupService>(CompanyFile).GetAllAccountLookups().Where(x=>x.AccountType == AccountType.Equity).ToList();
            var usedAccounts = RetrieveAllUsedAccounts();
            // Used ids with no matching equity account are dropped. Contains scans the id list
            // once per equity account.
            itemsToReturn.AddRange(allequityAccounts.Where(x => usedAccounts.Contains(x.Id)));
            FillAllParents(itemsToReturn, allequityAccounts);
            return itemsToReturn;
        }

        /// <summary>
        /// Each pass looks up the parent of every listed account in the equity set and appends it
        /// if absent, then recurses while the count still grows. Example: used C, C's parent B, B's
        /// parent A. Pass 1 adds B (1 to 2), pass 2 adds A (2 to 3), pass 3 adds nothing and stops,
        /// giving [C, B, A]. A parent outside the equity set is never added.
        /// </summary>
        void FillAllParents(List<IAccountLookup> usedAccountsList, IEnumerable<IAccountLookup> allEquityAccounts)
        {
            var childAccounts = allEquityAccounts.Where(x => usedAccountsList.Any(a => a.Id == x.Id)).ToList();
            var currentCount = usedAccountsList.Count;
            foreach (var account in childAccounts)
            {
                // A null ParentPtr yields no match, so top-level accounts add nothing.
                var parentAccount = allEquityAccounts.FirstOrDefault(x => account.ParentPtr.HasValue && x.Id ==account.ParentPtr.Value );
                // Parents come from the same materialized list, so the Contains check stops
                // duplicates. The list only grows by unlisted equity accounts, so the recursion
                // must end.
                if (parentAccount != null && !usedAccountsList.Contains(parentAccount))
                {
                    usedAccountsList.Add(parentAccount);
                }
            }

            if (currentCount != usedAccountsList.Count)
            {
                FillAllParents(usedAccountsList, allEquityAccounts);
            }
        }

        IEnumerable<int> RetrieveAllUsedAccounts()
        {
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(true))
            {
                // Builds the repository directly rather than through the factory. ToList reads the
                // ids before the unit of work is disposed.
                return new ProfitSplitRepository(CompanyFile.ProductProfile).GetAllUsages(ds).ToList();
            }
        }

        #region ProfitSplitService

        /// <summary>
        /// The constructor gives ValidationResults an empty sequence. ProfitSplitId defaults to 0
        /// and ProfitSplit to null until set.
        /// </summary>
        public class ProfitSplitProcessReturn
        {
            public ProfitSplitProcessReturn()
            {
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }

            public int ProfitSplitId { get; set; }

            public IProfitSplit ProfitSplit { get; set; }
        }

        /// <summary>
        /// Carries a single profit split and a list of them. Neither is initialized, so either may
        /// be null.
        /// </summary>
        public class ProfitSplitGetReturn
        {
            public IProfitSplit ProfitSplit { get; set; }

            public IEnumerable<IProfitSplit> ProfitSplitList { get; set; }
        }

        #endregion
    }
}
