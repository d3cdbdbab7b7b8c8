using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank account of a supplier or an employee's pay allocation (its id names it in the audit history).</summary>
    public class BankingDetails : EntityBase, IBankingDetails
    {
        public string BankName { get; set; }

        public string FinancialInstitutionName { get; set; }

        public string BankNumber { get; set; }

        public string AccountNumber { get; set; }

        public string AccountName { get; set; }

        public string ABAAccountNumber { get; set; }

        public string Detail1 { get; set; }

        public string Detail2 { get; set; }

        public string Detail3 { get; set; }

        /// <summary>A new bank account with the details given (a new empty one for none).</summary>
        public static BankingDetails From(IBankingDetails details)
        {
            return details == null
                ? new BankingDetails()
                : new BankingDetails
                {
                    BankName = details.BankName,
                    FinancialInstitutionName = details.FinancialInstitutionName,
                    BankNumber = details.BankNumber,
                    AccountNumber = details.AccountNumber,
                    AccountName = details.AccountName,
                    ABAAccountNumber = details.ABAAccountNumber,
                    Detail1 = details.Detail1,
                    Detail2 = details.Detail2,
                    Detail3 = details.Detail3
                };
        }

        public BankingDetails Copy()
        {
            var copy = (BankingDetails)MemberwiseClone();
            copy.RecordID = 0;
            return copy;
        }
    }
}
