using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePaymentSummary
    /// </summary>
    public interface IEmployeePaymentSummaryService : IBusinessObjectService<IEmployeePaymentSummary>
    {
    }
}
