/*
 * One instalment of a sale's payment schedule, linked to the sale by SaleEventId, with its due
 * date, receivable and received amounts and status; CloneSchedule gives a copy tied to no sale.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>One instalment of a sale's payment schedule, stored with the sale.</summary>
    public class InvoicePaymentSchedule : EntityBase, IInvoicePaymentSchedule
    {
        public int? SaleEventId { get; set; }

        [ForeignKey(nameof(SaleEventId))]
        public SaleEvent SaleEvent { get; set; }

        public int InstallmentNumber { get; set; }

        public DateTime? DueDate { get; set; }

        public decimal ReceivableAmount { get; set; }

        public decimal ReceivedAmount { get; set; }

        public InvoicePaymentScheduleStatus ScheduleStatus { get; set; }

        public InvoicePaymentSchedule CloneSchedule()
        {
            // Shallow copy with RecordID 0 and the sale key and navigation cleared, so the copy
            // belongs to no sale until it is added to one.
            var copy = (InvoicePaymentSchedule)MemberwiseClone();
            copy.RecordID = 0;
            copy.SaleEventId = null;
            copy.SaleEvent = null;
            return copy;
        }
    }
}
