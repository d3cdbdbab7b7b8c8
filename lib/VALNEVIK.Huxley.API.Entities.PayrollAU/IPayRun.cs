using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// PayRun
    /// </summary>
    public interface IPayRun : IAggregateRoot
    {
        int Id { get; }
    }
}
