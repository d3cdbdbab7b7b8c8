namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// Whether an employee is permanent or temporary.
    /// </summary>
    public enum EmploymentCategory
    {
        Permanent = 0,
        Temporary,
    }
}
