/*
 * Holds a profit split's effective date, company type and allocation list, which is marked
 * IncludeWithParent and starts empty. The interface exposes the same list as a sequence, and Clone
 * uses the base CloneAs.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A profit split from its effective date on, with its allocations.
    /// </summary>
    public class ProfitSplit : EntityBase, IProfitSplit
    {
        public DateTime EffectiveDate { get; set; }

        public ProfitSplitCompanyType CompanyType { get; set; }

        [IncludeWithParent]
        public List<ProfitSplitAllocation> ProfitSplitAllocation { get; set; } = new List<ProfitSplitAllocation>();

        IEnumerable<IProfitSplitAllocation> IProfitSplit.ProfitSplitAllocations => ProfitSplitAllocation;

        public IProfitSplit Clone()
        {
            return CloneAs<IProfitSplit>();
        }
    }
}
