namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A custom list value that a pay run's employee filter picks.
    /// </summary>
    public interface IPayRunCustomListValue
    {
        int CustomListValueId { get; set; }
    }
}
