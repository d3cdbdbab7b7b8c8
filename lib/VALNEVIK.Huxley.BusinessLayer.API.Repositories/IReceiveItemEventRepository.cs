namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of ReceiveItemEvent records.
    /// </summary>
    public interface IReceiveItemEventRepository
    {
    }
}
