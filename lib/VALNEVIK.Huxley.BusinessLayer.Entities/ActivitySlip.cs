using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity slip of the company file.
    /// </summary>
    public class ActivitySlip : EntityBase, ISAPIActivitySlip
    {
        public ISAPIActivitySlip Clone()
        {
            return CloneAs<ISAPIActivitySlip>();
        }

        public decimal AlreadyBilledAmount { get; set; }

        public decimal AlreadyBilledCount { get; set; }

        public decimal PaidToEmployeeAmount { get; set; }
    }
}
