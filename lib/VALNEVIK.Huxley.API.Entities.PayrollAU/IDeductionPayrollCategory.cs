using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// DeductionPayrollCategory
    /// </summary>
    public interface IDeductionPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
