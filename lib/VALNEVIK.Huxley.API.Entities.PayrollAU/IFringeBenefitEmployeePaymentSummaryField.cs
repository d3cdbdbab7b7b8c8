/*
 * An employee's amount for the reportable fringe benefit field.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IFringeBenefitEmployeePaymentSummaryField : IReportableEmployeePaymentSummaryField
    {
    }
}
