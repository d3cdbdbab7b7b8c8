using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>One instalment of an invoice's payment schedule: what is due and what has been received.</summary>
    public interface IInvoicePaymentSchedule
    {
        int InstallmentNumber { get; set; }

        global::System.DateTime? DueDate { get; set; }

    decimal ReceivableAmount { get; set; }

        decimal ReceivedAmount { get; set; }

        InvoicePaymentScheduleStatus ScheduleStatus { get; set; }
    }
}
