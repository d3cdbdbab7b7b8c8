namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The account that a tax code's paid tax goes to.
    /// </summary>
    public interface ISAPITaxCodePaidAccount
    {
        int TaxCodeId { get; }

        int AccountRecordId { get; set; }
    }
}
