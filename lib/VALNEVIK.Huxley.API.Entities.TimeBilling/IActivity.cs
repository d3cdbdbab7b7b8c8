using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// Activity
    /// </summary>
    public interface IActivity : IAggregateRoot
    {
        int Id { get; }
    }
}
