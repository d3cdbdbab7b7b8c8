using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The account that a tax code's collected tax goes to.
    /// </summary>
    public class TaxCodeCollectedAccount : EntityBase, ISAPITaxCodeCollectedAccount
    {
        public int TaxCodeId { get; set; }

        public int AccountRecordId { get; set; }
    }
}
