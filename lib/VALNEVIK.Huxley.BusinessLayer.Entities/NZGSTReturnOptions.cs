using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class NZGSTReturnOptions : EntityBase, ISAPINZGSTReturnOptions
    {
        public ISAPINZGSTReturnOptions Clone()
        {
            return CloneAs<ISAPINZGSTReturnOptions>();
        }
    }
}
