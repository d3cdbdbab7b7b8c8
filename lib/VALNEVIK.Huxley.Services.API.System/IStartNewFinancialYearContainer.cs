namespace VALNEVIK.Huxley.Services.API.System
{
    /// <summary>What the year-end process of the new stack is given: the last month of the year being closed.</summary>
    public interface IStartNewFinancialYearContainer
    {
        int LastMonth { get; set; }
    }
}
