namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An object of the business domain that validation rules apply to.
    /// </summary>
    public interface IDomainObject
    {
    }
}
