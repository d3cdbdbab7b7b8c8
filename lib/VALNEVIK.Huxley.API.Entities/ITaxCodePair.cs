namespace VALNEVIK.Huxley.API.Entities
{
    public interface ITaxCodePair
    {
    }
}
