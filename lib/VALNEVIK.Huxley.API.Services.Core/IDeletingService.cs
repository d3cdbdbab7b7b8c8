namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// A service that deletes items by id.
    /// </summary>
    public interface IDeletingService
    {
        void DeleteItem(int itemToDelete);
    }
}
