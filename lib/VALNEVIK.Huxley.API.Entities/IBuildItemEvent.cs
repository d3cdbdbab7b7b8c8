using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// An auto-build: components taken out of stock and the built item put in.
    /// </summary>
    public interface IBuildItemEvent : IBusinessEventBase
    {
        IList<IBuildItemEventLine> Lines { get; }

        bool DateOccurredIs13Period { get; set; }

        int? CategoryId { get; set; }

        /// <summary>The build this one reverses, whose units it takes back; null when it reverses none.</summary>
        int? InventoryReversalBusinessEventId { get; }

        /// <summary>The date the build moves the units on.</summary>
        System.DateTime InventoryDateOccurred { get; }
    }
}
