namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How often GST is reported on the activity statement.
    /// </summary>
    public enum BASGSTReportinFreq
    {
        NoGST,
        Annually
    }
}
