using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A move of units of items from one location to another (no journal).</summary>
    public interface IInventoryMoveEvent : IBusinessEventBase
    {
        IList<IInventoryMoveEventLine> Lines { get; }
    }
}
