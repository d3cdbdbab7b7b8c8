namespace VALNEVIK.Huxley.API.Core
{
    public interface IBusinessObject : IDomainObject
    {
    }
}
