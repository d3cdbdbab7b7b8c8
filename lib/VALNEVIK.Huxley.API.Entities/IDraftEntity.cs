using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A transaction kept as a draft: when it occurred and which kind of entity it will become.
    /// </summary>
    public interface IDraftEntity : IAggregateRoot
    {
        DateTime DateOccurred { get; }

        int Type { get; }
    }
}
