/*
 * The employee-side amount of a standard payment summary field.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IStandardEmployeePaymentSummaryField : IReportableEmployeePaymentSummaryField
    {
    }
}
