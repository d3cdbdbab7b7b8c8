namespace VALNEVIK.Huxley.API.ValueObjects
{
    public interface IBankingDetails
    {
    }
}
