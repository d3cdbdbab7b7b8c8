namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The tax service as the other services of the same process ask for it.
    /// </summary>
    public interface ITaxServiceLocal : ITaxService
    {
    }
}
