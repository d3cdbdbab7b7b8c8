using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// How an inventoried item is built, with its component lines.
    /// </summary>
    public class ItemAutoBuild : EntityBase, ISAPIItemAutoBuild
    {
        public int BuiltInventoriedItemId { get; set; }

    /// <summary>
    /// Ties the navigation to BuiltInventoriedItemId.
    /// </summary>
    [ForeignKey(nameof(BuiltInventoriedItemId))]
    public InventoriedItem BuiltInventoriedItem { get; set; }

        public double QuantityBuilt { get; set; }

        [IncludeWithParent]
        public List<ItemAutoBuildLine> AutoBuildLines { get; set; } = new List<ItemAutoBuildLine>();

        /// <summary>
        /// A new view over AutoBuildLines is built on each read; the list itself is the one stored.
        /// </summary>
        ICollection<IItemAutoBuildLine> IItemAutoBuild.ItemAutoBuildLine =>
            new InterfaceCollection<IItemAutoBuildLine, ItemAutoBuildLine>(AutoBuildLines);
    }
}
