/*
 * Sets the save-time rules for a financial line on a sale event: the tax code type, the allocation
 * account and the amount's decimal precision.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleEventFinancialLineRuleCollection : RuleCollection<ISaleEventFinancialLine>
    {
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        private const string PROPERTY_AMOUNT = "Amount";

        public SaleEventFinancialLineRuleCollection()
        {
            // The rule carries the code AR00169Codes.RecieveMoneyEvtIncParTaxCodeNotAvailG and a
            // false flag after the SaveOnly type; the template collection registers a similar rule
            // with a different validator and code.
            Add(new BusinessRule(TaxableLineValidation.ValidationTaxCodeType, Severity.Error,
                PROPERTY_TAXCODEID, "Import Duty and Input taxed are invalid tax types for deposits.",
                RuleType.SaveOnly, AR00169Codes.RecieveMoneyEvtIncParTaxCodeNotAvailG, false));

            // The income-account check is only a Warning here, whereas the template collection
            // raises it as an Error.
            Add(new BusinessRule(FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount,
                Severity.Warning, PROPERTY_LINE_ACCOUNTID, "The account used to allocate a sale is usually an income account.",
                RuleType.SaveOnly, AR00169Codes.SaleEvtFinacLineIncomeAccountRequiredE, false));

            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT,
                "The amount field has incorrect decimal precision", RuleType.SaveOnly));
        }
    }
}
