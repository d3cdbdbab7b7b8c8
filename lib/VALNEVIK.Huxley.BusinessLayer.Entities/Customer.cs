using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Customer : Card, ICustomer
    {
        public Customer()
        {
            Type = CardType.Customer;
        }

        public CustomerSellingDetails SellingDetails { get; set; } = new CustomerSellingDetails();

        public CardPaymentDetails PaymentDetails { get; set; } = new CardPaymentDetails();

        ICustomerSellingDetails ICustomer.SellingDetails => SellingDetails;

        ICardPaymentDetails ICustomer.PaymentDetails => PaymentDetails;
    }
}
