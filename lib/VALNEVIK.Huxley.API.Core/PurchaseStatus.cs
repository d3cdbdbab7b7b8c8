namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>The stored status numbers of a purchase order (the values of PurchaseOrderStatus).</summary>
    public static class PurchaseStatus
    {
        public const int Open = 0;

        public const int OpenComplete = 1;

        public const int Completed = 2;

        public const int Closed = 3;
    }
}
