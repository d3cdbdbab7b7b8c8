using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The other half of JobBalanceService: its construction, with the account types that job balances are kept for
    /// (the profit and loss accounts a job's transactions post to).
    /// </summary>
    public partial class JobBalanceService
    {
        public JobBalanceService(ICompanyFile cf)
            : base(cf)
        {
            _supportedAccountTypes = new[]
            {
                AccountType.Income, AccountType.OtherIncome, AccountType.Cost, AccountType.CostOfSales,
                AccountType.Expense, AccountType.OtherExpense
            };
        }
    }
}
