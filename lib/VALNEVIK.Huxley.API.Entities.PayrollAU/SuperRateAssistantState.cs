namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// Where the super rate assistant is in its run.
    /// </summary>
    public enum SuperRateAssistantState
    {
        NotExecuted,
        Completing,
        Pending,
    }
}
