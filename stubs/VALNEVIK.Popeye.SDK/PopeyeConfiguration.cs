// Stand-in for the notification service's (Popeye) SDK: where the service is and the key it is called with.
namespace VALNEVIK.Popeye.SDK
{
    public class PopeyeConfiguration
    {
        public PopeyeConfiguration(string developerKey, string apiUrl)
        {
            DeveloperKey = developerKey;
            ApiUrl = apiUrl;
        }

        public string DeveloperKey { get; }

        public string ApiUrl { get; }
    }
}
