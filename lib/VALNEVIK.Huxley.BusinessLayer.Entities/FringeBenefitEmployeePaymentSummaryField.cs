/*
 * An employee payment summary field for fringe benefits that adds no members to
 * ReportableEmployeePaymentSummaryField.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class FringeBenefitEmployeePaymentSummaryField : ReportableEmployeePaymentSummaryField, IFringeBenefitEmployeePaymentSummaryField
    {
    }
}
