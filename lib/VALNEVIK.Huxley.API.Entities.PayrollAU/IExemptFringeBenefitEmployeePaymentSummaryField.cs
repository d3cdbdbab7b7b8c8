/*
 * An employee's amount for the exempt reportable fringe benefit field.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IExemptFringeBenefitEmployeePaymentSummaryField : IReportableEmployeePaymentSummaryField
    {
    }
}
