namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// How an employee's employment ended.
    /// </summary>
    public enum EmployeeTerminationMethod
    {
        Terminate = 0,
        Retire,
        Resign,
        Deceased,
    }
}
