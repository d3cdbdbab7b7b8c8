namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>An auto-build: components taken out of stock and the built item put in.</summary>
    public interface IBuildItemEvent : IBusinessEventBase
    {
    }
}
