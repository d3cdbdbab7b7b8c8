using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line of an event that posts to an account: account, job, description and amount.</summary>
    public interface IFinanceLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        string Description { get; set; }

        IMutableAmount Amount { get; }

        decimal? AmountForeign { get; set; }
    }
}
