using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An employee's pay.</summary>
    public class EmployeePaymentEvent : BusinessEvent, ISAPIEmployeePaymentEvent
    {
        /// <summary>The pay's net amount as last worked out.</summary>
        public decimal CachedAmount { get; set; }

        public bool? IsElectronicallyProcessed { get; set; }

        public ISAPIEmployeePaymentEvent Clone()
        {
            return CloneAs<ISAPIEmployeePaymentEvent>();
        }
    }
}
