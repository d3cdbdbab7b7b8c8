namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How strictly the company file asks for a category on its transactions: a prompt, or an error that makes the
    /// category required (the other names are the ones the code uses for that error setting).
    /// </summary>
    public enum PreferencesUseCategoryTrackingAction
    {
        Prompt,
        DisplayError,
        Yes = DisplayError,
        YesOn = DisplayError,
        Require = DisplayError,
        Required = DisplayError,
        RequireForTransactions = DisplayError,
        Compulsory = DisplayError
    }
}
