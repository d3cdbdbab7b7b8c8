namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The account that a tax code's paid tax goes to.
    /// </summary>
    public class TaxCodePaidAccount : EntityBase
    {
        public int AccountRecordId { get; set; }
    }
}
