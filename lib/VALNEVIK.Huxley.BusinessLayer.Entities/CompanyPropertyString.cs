/*
 * Adds a string Value to a company property.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyString : CompanyProperty, ICompanyPropertyString
    {
        public string Value { get; set; }
    }
}
