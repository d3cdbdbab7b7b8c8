namespace VALNEVIK.Huxley.Core.Transaction
{
    /// <summary>Named by an alias of the purchase service; it holds nothing the code calls.</summary>
    public static class CollectionTransactionSearcher
    {
    }
}
