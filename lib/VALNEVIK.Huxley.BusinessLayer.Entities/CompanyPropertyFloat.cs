/*
 * Adds a single-precision float Value to a company property.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyFloat : CompanyProperty, ICompanyPropertyFloat
    {
        public float Value { get; set; }
    }
}
