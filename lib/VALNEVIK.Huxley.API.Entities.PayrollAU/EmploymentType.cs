namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The basis of an employee's employment.
    /// </summary>
    public enum EmploymentType
    {
        Individual = 0,
        Hourly,
        Labour,
        Casual,
    }
}
