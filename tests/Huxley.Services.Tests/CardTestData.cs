using VALNEVIK.Huxley.API.Services.Entities;

namespace Huxley.Services.Tests
{
    /// <summary>Cards that the tests' sales and purchases are made to.</summary>
    internal static class CardTestData
    {
        /// <summary>A new customer with the identifier (and a name after it).</summary>
        public static int NewCustomer(this TestCompanyFile file, string identifier)
        {
            return file.NewCustomer("Customer " + identifier, 0m, identifier);
        }

        /// <summary>A new customer with the name and credit limit, on the tax codes the card details rule asks for.</summary>
        public static int NewCustomer(this TestCompanyFile file, string name, decimal creditLimit, string identifier = null)
        {
            var cards = file.Service<ICardService>();
            var customer = cards.GetNewCustomer();
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            customer.CompanyName = name;
            customer.Identifier = identifier;
            customer.SellingDetails.CreditLimit = creditLimit;
            return cards.InsertItem(customer).Id;
        }

        /// <summary>A new supplier with the name and identifier, on the tax codes the card details rule asks for.</summary>
        public static int NewSupplier(this TestCompanyFile file, string name, string identifier)
        {
            var cards = file.Service<ICardService>();
            var supplier = cards.GetNewSupplier();
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.CompanyName = name;
            supplier.Identifier = identifier;
            return cards.InsertItem(supplier).Id;
        }
    }
}
