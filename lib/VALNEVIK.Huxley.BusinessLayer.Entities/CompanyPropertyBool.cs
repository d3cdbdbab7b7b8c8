/*
 * Adds a nullable bool to a company property; ValueBool reads a null Value as false and writes
 * straight through to Value.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyBool : CompanyProperty, ICompanyPropertyBool
    {
        public bool? Value { get; set; }

        [NotMapped]
        public bool ValueBool
        {
            get { return Value ?? false; }
            set { Value = value; }
        }
    }
}
