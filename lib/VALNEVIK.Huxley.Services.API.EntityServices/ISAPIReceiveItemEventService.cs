namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// SAPIReceiveItemEventService.
    /// </summary>
    public interface ISAPIReceiveItemEventService
    {
    }
}
