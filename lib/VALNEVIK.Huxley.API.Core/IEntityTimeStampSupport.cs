using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An entity that records when it was last changed.
    /// </summary>
    public interface IEntityTimeStampSupport
    {
        DateTime LastModified { get; set; }
    }
}
