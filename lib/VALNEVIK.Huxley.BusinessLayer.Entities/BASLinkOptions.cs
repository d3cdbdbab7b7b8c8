using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class BASLinkOptions : EntityBase, ISAPIBASLinkOptions
    {
        public ISAPIBASLinkOptions Clone()
        {
            return CloneAs<ISAPIBASLinkOptions>();
        }
    }
}
