namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A template validated as a whole (the template root rules).
    /// </summary>
    public interface ITemplateRoot
    {
    }
}
