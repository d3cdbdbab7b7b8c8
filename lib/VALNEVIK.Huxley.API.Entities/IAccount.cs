using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccount : IAggregateRoot
    {
        int Id { get; }

        bool IsCredit { get; }

        int? ForeignCurrencyId { get; set; }

        int? ParentAccountId { get; set; }

        bool IsProfitAndLossAccount { get; }

        IMutableAmount OpeningBalance { get; }

        string Identifier { get; set; }

        string AccountName { get; set; }

        IAccountBankDetail BankingDetails { get; set; }

        AccountType AccountType { get; }
    }
}
