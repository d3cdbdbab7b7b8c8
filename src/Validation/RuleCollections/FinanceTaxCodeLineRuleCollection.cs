/*
 * Registers one rule for an IFinanceTaxCodeLine: ValidationTaxCodeExists is checked against the
 * TaxCodeId property, with no severity argument, so the overload without a Severity is used.
 */
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IFinanceTaxCodeLine"/> line.
    /// </summary>
    public class FinanceTaxCodeLineRuleCollection : RuleCollection<IFinanceTaxCodeLine>
    {
        private const string PROPERTY_TAXCODEID = "TaxCodeId";

        public FinanceTaxCodeLineRuleCollection()
        {
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationTaxCodeExists, PROPERTY_TAXCODEID, "Tax Code does not exist"));
        }
    }
}
