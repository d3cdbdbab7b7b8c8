using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IProfitSplitService : IBusinessObjectService<IProfitSplit>
    {
        /// <summary>The equity accounts that profit splits use, with their parent accounts.</summary>
        IEnumerable<IAccountLookup> GetAllUsedAccounts();
    }
}
