namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    /// <summary>
    /// An earnings account with the share of a profit that is put to it.
    /// </summary>
    public interface IHaveProfitSplit
    {
        int AccountRecordId { get; }

        decimal CurrentBalance { get; set; }
    }
}
