namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How the activity statement works out the tax it reports.
    /// </summary>
    public enum BASCalcMethod
    {
        GST
    }
}
