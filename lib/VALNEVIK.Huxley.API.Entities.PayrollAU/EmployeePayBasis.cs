namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// Whether an employee is paid a salary or by the hour.
    /// </summary>
    public enum EmployeePayBasis
    {
        Salaried = 0,
        Hourly,
    }
}
