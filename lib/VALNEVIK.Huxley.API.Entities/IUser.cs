namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUser
    {
        int Id { get; }
    }
}
