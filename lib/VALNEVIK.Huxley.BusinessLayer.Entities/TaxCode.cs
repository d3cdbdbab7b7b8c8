using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class TaxCode : EntityBase, ISAPITaxCode
    {
        public ISAPITaxCode Clone()
        {
            return CloneAs<ISAPITaxCode>();
        }
    }
}
