namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>How an allocation of a pay is given: a percentage of the net pay or a fixed amount.</summary>
    public enum AllocationType
    {
        Percentage = 0,
        Amount = 1
    }
}
