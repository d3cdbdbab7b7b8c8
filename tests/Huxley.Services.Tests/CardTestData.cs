using VALNEVIK.Huxley.API.Services.Entities;

namespace Huxley.Services.Tests
{
    /// <summary>Cards that the tests' sales are made to.</summary>
    internal static class CardTestData
    {
        /// <summary>A new customer with the identifier (and a name after it).</summary>
        public static int NewCustomer(this TestCompanyFile file, string identifier)
        {
            var cards = file.Application.CreateService<ICardService>(file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            customer.CompanyName = "Customer " + identifier;
            customer.Identifier = identifier;
            return cards.InsertItem(customer).Id;
        }
    }
}
