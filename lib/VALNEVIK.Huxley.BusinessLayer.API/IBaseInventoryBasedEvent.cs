namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>An inventory event (adjustment, build, move, receipt of items) that can be turned into its reversal.</summary>
    public interface IBaseInventoryBasedEvent
    {
        void Reverse();
    }
}
