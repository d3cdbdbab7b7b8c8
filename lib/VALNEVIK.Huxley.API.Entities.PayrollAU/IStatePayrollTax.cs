using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// StatePayrollTax
    /// </summary>
    public interface IStatePayrollTax : IAggregateRoot
    {
        int Id { get; }
    }
}
