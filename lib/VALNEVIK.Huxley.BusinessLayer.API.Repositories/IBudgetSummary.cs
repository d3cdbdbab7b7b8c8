namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The budget of an account for one month.</summary>
    public interface IBudgetSummary
    {
        int Year { get; }

        int Month { get; }

        decimal? Amount { get; }
    }
}
