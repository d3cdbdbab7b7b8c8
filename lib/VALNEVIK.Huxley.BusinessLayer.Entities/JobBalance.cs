using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobBalance : EntityBase, ISAPIJobBalance
    {
        public ISAPIJobBalance Clone()
        {
            return CloneAs<ISAPIJobBalance>();
        }
    }
}
