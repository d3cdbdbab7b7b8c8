using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of InventoryAdjustmentEventService: the events that name a tax code. An adjustment's lines
    /// carry no tax, so none does.
    /// </summary>
    public partial class InventoryAdjustmentEventService
    {
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return Enumerable.Empty<IBusinessEventBase>();
        }
    }
}
