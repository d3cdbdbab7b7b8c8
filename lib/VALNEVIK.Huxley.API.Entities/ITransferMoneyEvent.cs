/*
 * A business event that moves an amount from one account to another, with a category and a
 * deposited flag.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ITransferMoneyEvent : IBusinessEventBase
    {
        int? FromAccountId { get; set; }

        int? ToAccountId { get; set; }

        decimal Amount { get; set; }

        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }
    }
}
