using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// EntitlementPayrollCategory
    /// </summary>
    public interface IEntitlementPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
