using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// IBoxSuperannuationFund
    /// </summary>
    public interface IIBoxSuperannuationFund : IAggregateRoot
    {
        int Id { get; }
    }
}
