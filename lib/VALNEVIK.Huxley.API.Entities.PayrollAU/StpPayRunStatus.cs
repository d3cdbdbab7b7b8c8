namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>What is known of the single touch payroll report of a pay run.</summary>
    public enum StpPayRunStatus
    {
        Unknown = 0,
        Pending = 1,
        ReportedAsFiled = 2,
        IgnoreStp = 3
    }
}
