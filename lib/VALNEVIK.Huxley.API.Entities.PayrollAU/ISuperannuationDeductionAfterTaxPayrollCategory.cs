using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionAfterTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionAfterTaxPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
