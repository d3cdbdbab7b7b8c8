using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The bank account a payment goes to (kept in the columns of the entity that owns it).</summary>
    [Owned]
    public class BankingDetails : IBankingDetails
    {
        public string BankNumber { get; set; }

        public string ABAAccountNumber { get; set; }

        public string AccountName { get; set; }

        public string Detail1 { get; set; }

        public int? PaymentMethodId { get; set; }

        public BankingDetails Copy()
        {
            return (BankingDetails)MemberwiseClone();
        }

        public static BankingDetails From(IBankingDetails details)
        {
            return details == null
                ? new BankingDetails()
                : new BankingDetails
                {
                    BankNumber = details.BankNumber,
                    ABAAccountNumber = details.ABAAccountNumber,
                    AccountName = details.AccountName,
                    Detail1 = details.Detail1,
                    PaymentMethodId = details.PaymentMethodId
                };
        }
    }
}
