namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of ActivitySlipTransaction : one activity slip it accounts for.
    /// </summary>
    public interface IActivitySlipTransactionLine
    {
        int Id { get; }
    }
}
