/*
 * Declares an inventory pool rule collection that adds no rules of its own.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class InventoryPoolRuleCollection : RuleCollection<IInventoryPool>
  {
  }
}
