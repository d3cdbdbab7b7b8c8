using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// TaxPayrollCategory
    /// </summary>
    public interface ITaxPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
