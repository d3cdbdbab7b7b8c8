using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a superannuation payroll category: the calculation basis it was read with.
    /// </summary>
    public interface ISAPISuperannuationPayrollCategory : ISuperannuationPayrollCategory
    {
        SuperannuationCalculationBasis OriginalCalculationBasis { get; }
    }
}
