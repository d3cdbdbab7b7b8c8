namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// A record with an id.
    /// </summary>
    public interface IEntity
    {
        int Id { get; }
    }
}
