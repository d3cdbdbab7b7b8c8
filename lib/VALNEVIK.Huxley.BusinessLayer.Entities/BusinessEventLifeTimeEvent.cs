using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class BusinessEventLifeTimeEvent : EntityBase, ISAPIBusinessEventLifeTimeEvent
    {
        public ISAPIBusinessEventLifeTimeEvent Clone()
        {
            return CloneAs<ISAPIBusinessEventLifeTimeEvent>();
        }
    }
}
