namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of ActivityTransaction : one activity slip it accounts for.
    /// </summary>
    public interface IActivityTransactionLine
    {
        int Id { get; }
    }
}
