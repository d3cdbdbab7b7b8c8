using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompany : IAggregateRoot
    {
        int Id { get; }

        string CompanyName { get; set; }

        string ABN { get; set; }

        string Email { get; set; }

        string State { get; set; }

        string Country { get; set; }

        string Postcode { get; set; }

        /// <summary>The company's payee number with the tax office (eight digits, the last a check digit), if any.</summary>
        string PayeeNumber { get; set; }
    }
}
