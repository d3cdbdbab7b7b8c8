namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The amount of one field of the payment summary template on an employee's payment summary.</summary>
    public interface IReportableEmployeePaymentSummaryField : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }

        int ReportablePaymentSummaryFieldId { get; set; }

        decimal Amount { get; set; }

        decimal GeneratedAmount { get; set; }
    }
}
