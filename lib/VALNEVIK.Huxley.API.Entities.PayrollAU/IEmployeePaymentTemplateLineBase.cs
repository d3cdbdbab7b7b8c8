namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A line of an employee's pay (template).</summary>
    public interface IEmployeePaymentTemplateLineBase : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }
    }
}
