namespace VALNEVIK.Huxley.API.ValueObjects
{
    public interface IAccountBankDetail
    {
    }
}
