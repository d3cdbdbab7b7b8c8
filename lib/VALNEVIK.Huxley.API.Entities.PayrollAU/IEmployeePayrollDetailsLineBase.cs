namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A line of an employee's standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailsLineBase : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }
    }
}
