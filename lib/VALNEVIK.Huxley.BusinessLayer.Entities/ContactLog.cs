using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ContactLog : EntityBase, ISAPIContactLog
    {
        public ISAPIContactLog Clone()
        {
            return CloneAs<ISAPIContactLog>();
        }
    }
}
