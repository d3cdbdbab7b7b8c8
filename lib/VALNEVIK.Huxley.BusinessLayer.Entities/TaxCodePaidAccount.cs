using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The account that a tax code's paid tax goes to.
    /// </summary>
    public class TaxCodePaidAccount : EntityBase, ISAPITaxCodePaidAccount
    {
        public int TaxCodeId { get; set; }

        public int AccountRecordId { get; set; }
    }
}
