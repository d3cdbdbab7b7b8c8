// Stand-in for the shared configuration library: the settings of the cloud client.
namespace AR.Common.Configuration
{
    public interface ICloudClientConfiguration
    {
        int CreateCompanyFileTimeoutSeconds { get; }
    }
}
