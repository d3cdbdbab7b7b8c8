using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class DraftSaleEvent : EntityBase, ISAPIDraftSaleEvent
    {
        public ISAPIDraftSaleEvent Clone()
        {
            return CloneAs<ISAPIDraftSaleEvent>();
        }
    }
}
