using VALNEVIK.Huxley.API.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of an activity slip transaction: the amount and units it bills of one activity slip, or what it pays
    /// the employee for it.
    /// </summary>
    public class ActivitySlipTransactionLine : EntityBase, ISAPIActivitySlipTransactionLine
    {
        public int ActivitySlipTransactionId { get; set; }

        public int ActivitySlipId { get; set; }

        public decimal Amount { get; set; }

        public decimal Units { get; set; }

        public decimal PaidToEmployeeAmount { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;
    }
}
