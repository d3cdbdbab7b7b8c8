namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The activity of an account for one month.</summary>
    public interface IActivitySummary
    {
        int Year { get; }

        int Month { get; }

        decimal? Activity { get; }

        decimal? Adjustment { get; }

        decimal? Activity13Period { get; }

        decimal? Adjustment13Period { get; }

        decimal? UnitCount { get; }
    }
}
