/*
 * Registers two error rules for a sale, each handing a sale validator to the base collection. One
 * is reported against the salesperson id and one against the referral source id, and their
 * messages say the referenced record must exist.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleRuleCollection : RuleCollection<ISale>
    {
        /// <summary>
        /// These strings must match the sale's property names exactly, since the compiler cannot
        /// check them.
        /// </summary>
        private const string PROPERTY_SALE_PERSON = "SalespersonId";
        private const string PROPERTY_REFERRAL_SOURCE = "ReferralSourceId";

        public SaleRuleCollection()
        {
            Add(new BusinessRule(SaleValidation.ValidationSalePersonExists, Severity.Error, PROPERTY_SALE_PERSON, "Sale person does not exist."));
            Add(new BusinessRule(SaleValidation.ValidationReferralSourceExists, Severity.Error, PROPERTY_REFERRAL_SOURCE, "Referral source does not exist."));
        }
    }
}
