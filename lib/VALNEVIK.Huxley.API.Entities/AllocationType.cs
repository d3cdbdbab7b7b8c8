namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Whether a pay allocation is a percentage of the pay or an amount.</summary>
    public enum AllocationType
    {
        Percentage,
        Amount
    }
}
