namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A foreign-currency line that realises an exchange gain or loss, and the account it posts to.</summary>
    public interface IGainLossInfoProvider
    {
        int? GainLossAccountId { get; }

        decimal? GainLossAmount { get; }
    }
}
