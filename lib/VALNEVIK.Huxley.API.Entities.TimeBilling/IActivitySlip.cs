using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public interface IActivitySlip : IAggregateRoot
    {
        int Id { get; }
    }
}
