using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
