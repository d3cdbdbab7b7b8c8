namespace VALNEVIK.Huxley.API.ValueObjects
{
    public interface IAccountBankDetail : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        bool CreateBankFile { get; set; }

        bool IncludeSelfBalancingTransaction { get; set; }

        /// <summary>The bank account behind the account (its bank, number and name), if given.</summary>
        IBankingDetails BankDetails { get; set; }
    }
}
