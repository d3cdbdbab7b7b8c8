// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
namespace VALNEVIK.CoreServices.SDK
{
    public class CoreServicesRestClientFactory : IRestClientFactory
    {
        public CoreServicesRestClientFactory(CoreServicesConfiguration configuration)
        {
            Configuration = configuration;
        }

        public CoreServicesConfiguration Configuration { get; }
    }
}
