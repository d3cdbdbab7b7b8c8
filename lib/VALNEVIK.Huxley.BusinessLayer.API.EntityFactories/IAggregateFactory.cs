namespace VALNEVIK.Huxley.BusinessLayer.API.EntityFactories
{
    /// <summary>
    /// Makes new entities of one kind.
    /// </summary>
    public interface IAggregateFactory<T> where T : class
    {
        T GetNewItem();
    }
}
