using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// ExpensePayrollCategory
    /// </summary>
    public interface IExpensePayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
