/*
 * Adds a 32-bit integer Value to a company property.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyInt : CompanyProperty, ICompanyPropertyInt
    {
        public int Value { get; set; }
    }
}
