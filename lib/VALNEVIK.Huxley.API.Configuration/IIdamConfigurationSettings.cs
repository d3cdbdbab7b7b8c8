namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// Where the identity server that issues access tokens is.
    /// </summary>
    public interface IIdamConfigurationSettings
    {
        string AuthorizationServerHost { get; }
    }
}
