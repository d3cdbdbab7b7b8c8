namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// ActivitySlipTransaction.
    /// </summary>
    public interface IActivitySlipTransaction
    {
    }
}
