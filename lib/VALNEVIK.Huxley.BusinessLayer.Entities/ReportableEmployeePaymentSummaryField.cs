using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The amount of one template field on an employee's payment summary: what the registers give (generated) and
    /// what is reported; each kind of field is a table of its own.
    /// </summary>
    public class ReportableEmployeePaymentSummaryField : EntityBase, IReportableEmployeePaymentSummaryField
    {
        public int EmployeePaymentSummaryId { get; set; }

        public int ReportablePaymentSummaryFieldId { get; set; }

        [IncludeWithParent]
        [ForeignKey(nameof(ReportablePaymentSummaryFieldId))]
        public PaymentSummaryField ReportablePaymentSummaryField { get; set; }

        public decimal Amount { get; set; }

        public decimal GeneratedAmount { get; set; }
    }
}
