namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUser
    {
        bool IsAdministrator { get; }
    }
}
