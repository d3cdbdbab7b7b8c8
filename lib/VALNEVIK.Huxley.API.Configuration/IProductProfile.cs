namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The product and country that a company file was made for; the services registered for it are chosen by these.
    /// </summary>
    public interface IProductProfile
    {
        ComplianceRegion ComplianceRegion { get; }

        ProductCode ProductCode { get; }

        ProductLevel Level { get; }
    }
}
