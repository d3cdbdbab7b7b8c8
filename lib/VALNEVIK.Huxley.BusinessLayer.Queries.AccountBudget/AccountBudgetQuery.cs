using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.AccountBudget
{
    /// <summary>
    /// The account budgets that meet every criterion added.
    /// </summary>
    public class AccountBudgetQuery : Query<ISAPIAccountBudget>
    {
    }
}
