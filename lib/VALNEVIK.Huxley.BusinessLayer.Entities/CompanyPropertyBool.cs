using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyBool : CompanyProperty, ICompanyPropertyBool
    {
        public bool Value { get; set; }
    }
}
