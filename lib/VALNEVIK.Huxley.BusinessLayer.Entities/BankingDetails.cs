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

        public BankingDetails Copy()
        {
            var copy = (BankingDetails)MemberwiseClone();
            copy.RecordID = 0;
            return copy;
        }
    }
}
