namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service that moves a customer payment from one sale to another (a reallocation).</summary>
    public interface ISAPIReallocateReceivePaymentEventService : ISAPIReceivePaymentEventService
    {
    }
}
