namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee's employment status.
    /// </summary>
    public enum EmploymentStatus
    {
        FullTime = 0,
        PartTime,
        Casual,
        Other,
    }
}
