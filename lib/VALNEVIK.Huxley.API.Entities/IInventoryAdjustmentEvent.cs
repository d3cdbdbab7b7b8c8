using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that adjusts inventory quantities and values.
    /// </summary>
    public interface IInventoryAdjustmentEvent : IBusinessEventBase
    {
        IList<IInventoryAdjustmentEventLine> Lines { get; }

        bool DateOccurredIs13Period { get; set; }

        int? CategoryId { get; set; }
    }
}
