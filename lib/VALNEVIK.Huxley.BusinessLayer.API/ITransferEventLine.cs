namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line of a money transfer (spend or receive money), validated for its tax.</summary>
    public interface ITransferEventLine : ITaxableLine
    {
    }
}
