// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
namespace VALNEVIK.CoreServices.SDK
{
    /// <summary>
    /// Makes the clients that call the core services.
    /// </summary>
    public interface IRestClientFactory
    {
        CoreServicesConfiguration Configuration { get; }
    }
}
