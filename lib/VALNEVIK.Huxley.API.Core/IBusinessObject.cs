namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// A domain object that is stored: new until it is first saved.
    /// </summary>
    public interface IBusinessObject : IDomainObject
    {
        bool IsNew { get; }

        int Id { get; }
    }
}
