namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A person's gender as the payroll reports it.
    /// </summary>
    public enum Gender
    {
        NotStated = 0,
        Male,
        Female,
        Other,
    }
}
