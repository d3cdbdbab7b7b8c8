using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PaymentMethod : EntityBase, ISAPIPaymentMethod
    {
        public string Description { get; set; }

        public ISAPIPaymentMethod Clone()
        {
            return CloneAs<ISAPIPaymentMethod>();
        }
    }
}
