using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    /// <summary>
    /// How a partnership or trust shares its profit among partner earnings accounts, from a date on.
    /// </summary>
    public interface IProfitSplit : IAggregateRoot, ICloneable<IProfitSplit>
    {
        int Id { get; }

        DateTime EffectiveDate { get; set; }

        ProfitSplitCompanyType CompanyType { get; set; }

        IEnumerable<IProfitSplitAllocation> ProfitSplitAllocations { get; }
    }
}
