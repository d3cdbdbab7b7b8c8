/*
 * An employee's amount for the reportable superannuation field.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface ISuperannuationEmployeePaymentSummaryField : IReportableEmployeePaymentSummaryField
    {
    }
}
