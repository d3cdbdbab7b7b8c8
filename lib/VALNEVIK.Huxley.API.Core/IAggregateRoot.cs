namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The root of an aggregate: the unit that a service reads, validates and saves.
    /// </summary>
    public interface IAggregateRoot : IDomainObject, IBusinessObject
    {
        /// <summary>True until the aggregate has been saved.</summary>
        bool IsNew { get; }
    }
}
