using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Job : EntityBase, ISAPIJob
    {
        public ISAPIJob Clone()
        {
            return CloneAs<ISAPIJob>();
        }
    }
}
