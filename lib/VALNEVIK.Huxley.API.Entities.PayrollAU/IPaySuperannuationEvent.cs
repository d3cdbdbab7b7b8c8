using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// PaySuperannuationEvent
    /// </summary>
    public interface IPaySuperannuationEvent : IAggregateRoot
    {
        int Id { get; }
    }
}
