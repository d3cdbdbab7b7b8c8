namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The account that a tax code's collected tax goes to.
    /// </summary>
    public interface ISAPITaxCodeCollectedAccount
    {
        int TaxCodeId { get; }

        int AccountRecordId { get; set; }
    }
}
