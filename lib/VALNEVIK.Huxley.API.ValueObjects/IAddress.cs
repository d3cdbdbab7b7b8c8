namespace VALNEVIK.Huxley.API.ValueObjects
{
    public interface IAddress
    {
    }
}
