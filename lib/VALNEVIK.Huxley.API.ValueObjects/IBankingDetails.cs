using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>A bank account that a supplier or employee is paid into.</summary>
    public interface IBankingDetails : IDomainObject
    {
        string BankName { get; set; }

        string FinancialInstitutionName { get; set; }

        string BankNumber { get; set; }

        string AccountNumber { get; set; }

        string AccountName { get; set; }

        string ABAAccountNumber { get; set; }

        string Detail1 { get; set; }

        string Detail2 { get; set; }

        string Detail3 { get; set; }
    }
}
