using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public interface IActivityTransaction : IAggregateRoot
    {
        int Id { get; }
    }
}
