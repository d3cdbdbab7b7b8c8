namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The published side of the time billing registers service.
    /// </summary>
    public interface IIntTimeBillingTaskRegistersService : ITimeBillingTaskRegistersService
    {
    }
}
