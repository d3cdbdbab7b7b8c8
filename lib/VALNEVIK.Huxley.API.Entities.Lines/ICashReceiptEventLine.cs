namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An ordinary line of money received on an account.</summary>
    public interface ICashReceiptEventLine : ICashReceiptEventLineBase
    {
    }
}
