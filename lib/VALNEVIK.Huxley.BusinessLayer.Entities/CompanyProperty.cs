using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A company property; each value type is a table of its own beside this one (CompanyPropertyInt...).
    /// </summary>
    public class CompanyProperty : EntityBase, ISAPICompanyProperty
    {
        public string Name { get; set; }

        public int Type { get; set; }

        public ISAPICompanyProperty Clone()
        {
            return CloneAs<ISAPICompanyProperty>();
        }
    }
}
