using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Two taxcode records to combine.
    /// </summary>
    public class TaxCodePair : ITaxCodePair
    {
        public int PrimaryTaxCodeId { get; set; }

        public int SecondaryTaxCodeId { get; set; }
    }
}
