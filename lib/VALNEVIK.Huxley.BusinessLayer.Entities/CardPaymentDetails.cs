using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>How a card usually pays or is refunded, kept in the card's columns.</summary>
    [Owned]
    public class CardPaymentDetails : ICardPaymentDetails
    {
        public int PaymentMethodId { get; set; }

        public string CardNumber { get; set; }

        public string CardName { get; set; }

        public string AuthorisationCode { get; set; }

        public string Notes { get; set; }
    }
}
