namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// An employee to be paid in a pay run.
    /// </summary>
    public class EmployeePayRunData
    {
        public int EmployeeId { get; set; }
    }
}
