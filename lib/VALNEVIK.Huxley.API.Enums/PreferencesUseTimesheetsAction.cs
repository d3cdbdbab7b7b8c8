namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// What the company's timesheets are used for: not set, copied to activity slips only, or to track payroll.
    /// </summary>
    public enum PreferencesUseTimesheetsAction
    {
        NotSet = 0,
        Copy = 1,
        TrackPayroll = 2
    }
}
