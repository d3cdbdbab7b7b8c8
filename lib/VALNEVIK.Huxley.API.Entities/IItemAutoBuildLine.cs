using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A component of an auto-build: a quantity of another inventoried item.
    /// </summary>
    public interface IItemAutoBuildLine : IDomainObject
    {
        int Id { get; }

        int ComponentInventoriedItemId { get; set; }

        double ComponentQuantity { get; set; }
    }
}
