/*
 * Registers five error-severity rules from TaxCodePairValidation that decide whether two tax codes
 * may be combined into a pair. The codes must differ and share the same rate and link account,
 * neither may be a consolidated code, and the secondary may not be a child of a consolidated code.
 * Every rule reports against PrimaryTaxCodeId.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class TaxCodePairRuleCollection : RuleCollection<ITaxCodePair>
    {
        /// <summary>
        /// This is the only property key in the collection. Errors about the secondary code, or
        /// about both codes, are still attached to the primary code's field.
        /// </summary>
        private const string PROPERTY_PRIMARY_TAXCODEID = "PrimaryTaxCodeId";

        public TaxCodePairRuleCollection()
        {
            Add(new BusinessRule(
                    TaxCodePairValidation.TaxCodeNotCombinedWithItself,
                    Severity.Error,
                    PROPERTY_PRIMARY_TAXCODEID,
                    "The codes you’re combining can’t be the same.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    TaxCodePairValidation.TaxCodesMustBothHaveTheSameRate,
                    Severity.Error,
                    PROPERTY_PRIMARY_TAXCODEID,
                    "The tax rates of the codes you’re combining must match.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
            
            Add(new BusinessRule(
                    TaxCodePairValidation.TaxCodesMustBothNotBeConsolidatedTaxCode,
                    Severity.Error,
                    PROPERTY_PRIMARY_TAXCODEID,
                    "Cannot combine consolidated codes.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            // This is the only check named for the secondary code alone; the others are named for
            // both codes together.
            Add(new BusinessRule(
                    TaxCodePairValidation.SecondaryTaxCodeMustNotBeChildOfConsolidatedTaxCode,
                    Severity.Error,
                    PROPERTY_PRIMARY_TAXCODEID,
                    "Cannot combine codes used in a consolidated tax code.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
                        
            Add(new BusinessRule(
                    TaxCodePairValidation.TaxCodesMustBothHaveTheSameAccount,
                    Severity.Error,
                    PROPERTY_PRIMARY_TAXCODEID,
                    "The link accounts of the codes you’re combining must match.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
