namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The business-rule values that apply to a company file (limits such as the longest text a field
    /// takes).
    /// </summary>
    public interface IBRVPolicy
    {
    }
}
