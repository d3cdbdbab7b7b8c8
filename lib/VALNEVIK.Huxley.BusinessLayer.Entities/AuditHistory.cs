using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AuditHistory : EntityBase, ISAPIAuditHistory
    {
        public ISAPIAuditHistory Clone()
        {
            return CloneAs<ISAPIAuditHistory>();
        }
    }
}
