namespace VALNEVIK.Huxley.API.Enums
{
    public enum PreferencesWarnForDuplicateOnSaleAction
    {
        NoWarning = 0,
        WarnBeforeSaving = 1,
        WarnBeforeSavingPromptToChange = 2,
        WarnAfterSaving = 3,
        WarnAfterSavingPromptToChange = 4
    }
}
