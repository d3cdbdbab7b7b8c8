namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employment classification that a pay run's employee filter picks.
    /// </summary>
    public interface IPayRunEmployeeClassification
    {
        int EmploymentClassificationId { get; set; }
    }
}
