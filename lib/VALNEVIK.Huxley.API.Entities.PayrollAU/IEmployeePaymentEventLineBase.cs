namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A line of an employee's pay (event).</summary>
    public interface IEmployeePaymentEventLineBase : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }
    }
}
