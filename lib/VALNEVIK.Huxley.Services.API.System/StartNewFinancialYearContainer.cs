namespace VALNEVIK.Huxley.Services.API.System
{
    /// <summary>The year-end request handed to the new stack.</summary>
    public class StartNewFinancialYearContainer : IStartNewFinancialYearContainer
    {
        public int LastMonth { get; set; }
    }
}
