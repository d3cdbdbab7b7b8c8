namespace VALNEVIK.Huxley.API.ValueObjects
{
    public interface IAccountBankDetail
    {
        bool CreateBankFile { get; set; }

        bool IncludeSelfBalancingTransaction { get; set; }
    }
}
