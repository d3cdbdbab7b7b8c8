namespace VALNEVIK.Huxley.ApplicationServices.Container.API
{
    /// <summary>
    /// The services a host registers for a company file (such as the event emitter), resolved by type.
    /// </summary>
    public interface IContainer
    {
        T Resolve<T>() where T : class;
    }
}
