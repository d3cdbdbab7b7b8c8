using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The payment summary annual report file of a payment summary session.
    /// </summary>
    public interface IElectronicReportingSpecificationFileService : IService
    {
        string AddErsFileContent(IPaymentSummarySession paymentSummarySession, string productName, List<int> selectedEmployeePaymentSummary = null);
    }
}
