using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.BusinessEventServices.EventLifecycle
{
    /// <summary>The services of inventory events that post no journal (e.g. moving stock between locations).</summary>
    public interface INonFinancialInventoryEventBasedService<TIEvent, TIEventLine>
        where TIEvent : class, IAggregateRoot
        where TIEventLine : class, IBusinessObject
    {
        IEnumerable<IInventoryTransaction> PreviewEvent(TIEvent evt);

        TIEvent GetReversal(TIEvent originalEvent);
    }
}
