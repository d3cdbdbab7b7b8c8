using System.Collections.Generic;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>An event whose lines move stock: the lines that do.</summary>
    public interface IInventoryBasedEvent : IBaseInventoryBasedEvent
    {
        IEnumerable<IInventoryBasedEventLine> InventoryEventLines { get; }
    }
}
