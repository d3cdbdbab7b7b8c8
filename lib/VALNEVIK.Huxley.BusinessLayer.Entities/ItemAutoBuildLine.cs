using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One component of an item auto-build, joined to it by ItemAutoBuildId.
    /// </summary>
    public class ItemAutoBuildLine : EntityBase, ISAPIItemAutoBuildLine
    {
        public int ItemAutoBuildId { get; set; }

        public int ComponentInventoriedItemId { get; set; }

        public double ComponentQuantity { get; set; }
    }
}
