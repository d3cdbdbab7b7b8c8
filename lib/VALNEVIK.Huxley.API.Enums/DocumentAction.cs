namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// What is done with a transaction's document when it is recorded: nothing, print it, email it, or both.
    /// </summary>
    public enum DocumentAction
    {
        None = 0,
        Print = 1,
        Email = 2,
        EmailAndPrint = 3
    }
}
