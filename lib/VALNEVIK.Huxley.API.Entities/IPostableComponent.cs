namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A tax component that posts to an account of its own.</summary>
    public interface IPostableComponent : ITaxTransactionComponent
    {
        int AccountId { get; set; }
    }
}
