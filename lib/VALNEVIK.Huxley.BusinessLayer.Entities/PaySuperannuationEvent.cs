using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A pay superannuation event of the company file.
    /// </summary>
    public class PaySuperannuationEvent : EntityBase, ISAPIPaySuperannuationEvent
    {
        public ISAPIPaySuperannuationEvent Clone()
        {
            return CloneAs<ISAPIPaySuperannuationEvent>();
        }
    }
}
