using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionBeforeTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionBeforeTaxPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
