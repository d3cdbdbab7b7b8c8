using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An entity that carries a unique id, set when it is first inserted unless it asks to keep its own.
    /// </summary>
    public interface IEntityUidSupport
    {
        Guid? UID { get; set; }

        bool UseSuppliedUid { get; }
    }
}
