using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line of an event that posts to an account: account, job, description and amount.</summary>
    public interface IFinanceLine
    {
        int? AccountId { get; }

        int? JobId { get; }

        string Description { get; }

        decimal? Amount { get; }

        decimal? AmountForeign { get; }
    }
}
