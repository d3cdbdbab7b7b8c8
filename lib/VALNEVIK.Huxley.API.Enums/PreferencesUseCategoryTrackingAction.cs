namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How strictly the company file asks for a category on its transactions (the names that the versions of
    /// the product use for each setting).
    /// </summary>
    public enum PreferencesUseCategoryTrackingAction
    {
        Prompt,
        DisplayError,
        Yes,
        YesOn,
        Require,
        Required,
        RequireForTransactions,
        Compulsory
    }
}
