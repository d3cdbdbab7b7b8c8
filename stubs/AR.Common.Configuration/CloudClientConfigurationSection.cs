// Stand-in for the shared configuration library's 'cloudClient' section: the settings the cloud client runs with
// (here its defaults; no configuration file is read).
namespace AR.Common.Configuration
{
    public class CloudClientConfigurationSection : ICloudClientConfiguration
    {
        public static ICloudClientConfiguration Configuration { get; } = new CloudClientConfigurationSection();

        public int CreateCompanyFileTimeoutSeconds { get; set; } = 60;
    }
}
