namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIPurchaseEventService
    {
    }
}
