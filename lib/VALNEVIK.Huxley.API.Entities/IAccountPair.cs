namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountPair
    {
        int PrimaryAccountId { get; }

        int SecondaryAccountId { get; }
    }
}
