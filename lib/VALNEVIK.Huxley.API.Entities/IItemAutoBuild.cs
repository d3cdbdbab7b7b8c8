using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How an inventoried item is built: a quantity of it from its component lines.
    /// </summary>
    public interface IItemAutoBuild : IDomainObject
    {
        int Id { get; }

        bool IsNew { get; }

        int BuiltInventoriedItemId { get; set; }

        double QuantityBuilt { get; set; }

        ICollection<IItemAutoBuildLine> ItemAutoBuildLine { get; }
    }
}
