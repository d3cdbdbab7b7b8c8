using System;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Marks a navigation that is read together with its entity whenever the entity is read (an order's lines).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncludeWithParentAttribute : Attribute
    {
    }
}
