namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>Works out an item's average cost (the cost a unit taken out of stock goes at).</summary>
    public interface ISAPIItemAverageCostCalculator
    {
        decimal GetAverageCost(int itemId);
    }
}
