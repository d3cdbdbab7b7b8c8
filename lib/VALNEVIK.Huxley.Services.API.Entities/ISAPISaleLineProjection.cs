namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// SAPISaleLineProjection.
    /// </summary>
    public interface ISAPISaleLineProjection
    {
    }
}
