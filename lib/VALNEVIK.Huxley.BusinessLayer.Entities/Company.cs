/*
 * Stores the company's name, ABN, email, state, country, postcode and payee number, all as plain
 * strings with no checks in this class. Clone returns the result of CloneAs typed as ISAPICompany.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Company : EntityBase, ISAPICompany
    {
        public string CompanyName { get; set; }

        public string ABN { get; set; }

        public string Email { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string Postcode { get; set; }

        public string PayeeNumber { get; set; }

        public ISAPICompany Clone()
        {
            return CloneAs<ISAPICompany>();
        }
    }
}
