namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line that spends money on an account, with its tax.</summary>
    public interface ICashPaymentEventLine : ICashPaymentEventLineBase
    {
    }
}
