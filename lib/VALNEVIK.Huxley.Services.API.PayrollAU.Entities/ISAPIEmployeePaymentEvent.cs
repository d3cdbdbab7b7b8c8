/*
 * Adds two nullable transaction ids to the pay event and transfer event contracts on the service
 * side, and clones to its own service type.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of an employee's pay.</summary>
    public interface ISAPIEmployeePaymentEvent : IEmployeePaymentEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIEmployeePaymentEvent>
    {
        int? TimeSheetEntryTransactionId { get; set; }

        int? ActivitySlipTransactionId { get; set; }
    }
}
