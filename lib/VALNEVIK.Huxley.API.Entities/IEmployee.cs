namespace VALNEVIK.Huxley.API.Entities
{
    public interface IEmployee
    {
        int Id { get; }
    }
}
