/*
 * Sets the rules for a financial line on a sale event template: the tax code type and the income
 * account are save-time errors, and the amount's precision is checked without a RuleType, so it
 * takes the constructor's default.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleEventFinancialLineTemplateRuleCollection : RuleCollection<ISaleEventFinancialLineTemplate>
    {
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        private const string PROPERTY_AMOUNT = "Amount";

        public SaleEventFinancialLineTemplateRuleCollection()
        {
            // Tax codes go through FinanceTaxCodeLineValidation here, not the
            // TaxableLineValidation used for sale event financial lines.
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationTaxCodeType, Severity.Error,
                PROPERTY_TAXCODEID, "Import Duty and Input taxed are invalid tax types for deposits.",
                RuleType.SaveOnly, AR00209Codes.SaleEvtFrmTmpInputTaxedCodeNotAllowedE, false));

            // Unlike the non-template line, a non-income account fails as an Error, although the
            // message says usually.
            Add(new BusinessRule(FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount,
                Severity.Error, PROPERTY_LINE_ACCOUNTID, "The account used to allocate a sale is usually an income account.",
                RuleType.SaveOnly, AR00209Codes.SaleEvtFrmTmpIncomeAccRequiredE, false));

            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT,
                "The amount field has incorrect decimal precision"));
        }
    }
}
