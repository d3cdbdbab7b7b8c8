using System.Collections.Generic;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The business rules of several types (a validation policy's rules).
    /// </summary>
    public class TypedRuleCollectionList
    {
        public List<TypedRuleCollection> Collections { get; } = new List<TypedRuleCollection>();
    }
}
