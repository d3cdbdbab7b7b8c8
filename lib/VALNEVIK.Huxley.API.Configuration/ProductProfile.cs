/*
 * Holds a company file's country, product, trial flag and level, all settable; the parameterless
 * constructor leaves them at Undefined, Undefined, false and Standard.
 */
namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The product and country of a company file.
    /// </summary>
    public class ProductProfile : IProductProfile
    {
        public ProductProfile()
        {
        }

        /// <summary>
        /// Level is not set here, so it stays Standard until assigned.
        /// </summary>
        public ProductProfile(ComplianceRegion complianceRegion, ProductCode productCode, bool isTrial)
        {
            ComplianceRegion = complianceRegion;
            ProductCode = productCode;
            IsTrial = isTrial;
        }

        public ComplianceRegion ComplianceRegion { get; set; }

        public ProductCode ProductCode { get; set; }

        public bool IsTrial { get; set; }

        public ProductLevel Level { get; set; }
    }
}
