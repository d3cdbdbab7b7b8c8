namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How annually reported GST is paid.
    /// </summary>
    public enum BASGSTOption
    {
        YearlyWithQuarterlyInstallment
    }
}
