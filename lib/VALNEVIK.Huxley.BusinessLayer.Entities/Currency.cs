using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Currency : EntityBase, ISAPICurrency
    {
        public ISAPICurrency Clone()
        {
            return CloneAs<ISAPICurrency>();
        }
    }
}
