namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The account that a tax code's collected tax goes to.
    /// </summary>
    public class TaxCodeCollectedAccount : EntityBase
    {
        public int AccountRecordId { get; set; }
    }
}
