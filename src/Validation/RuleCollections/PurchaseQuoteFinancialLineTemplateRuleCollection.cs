/*
 * Builds the rule set for purchase quote financial line templates, covering the same three
 * properties as the financial line set. Two things differ: the validation codes are the template
 * variants, and the tax code check comes from FinanceTaxCodeLineValidation instead of
 * TaxableLineValidation.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteFinancialLineTemplate
	/// </summary>
	public class PurchaseQuoteFinancialLineTemplateRuleCollection : RuleCollection<IPurchaseQuoteFinancialLineTemplate>
	{
		/// <summary>
		/// Property names each rule reports against.
		/// </summary>
		private const string PROPERTY_ACCOUNT_ID = "AccountId";
		private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
		private const string PROPERTY_AMOUNT = "Amount";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteFinancialLineTemplateRuleCollection()
		{
            // Same delegate and ERROR severity as the financial line rule, but it carries the
            // template code WARNING_NonItemlinePurchaseTemplateAccountType.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning,
				Severity.ERROR, PROPERTY_ACCOUNT_ID, "The account is usually an expense or cost account.",
				RuleType.NONE, ValidationCodes.WARNING_NonItemlinePurchaseTemplateAccountType, false));

            // Uses FinanceTaxCodeLineValidation rather than TaxableLineValidation, and carries the
            // template code LCT_PurchaseTemplateLCTTaxCode.
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationPurchaseTaxCodeType, Severity.WARNING,
                PROPERTY_TAX_CODE_ID, "TaxCodeId should not be LCT type.", RuleType.NONE, ValidationCodes.LCT_PurchaseTemplateLCTTaxCode, false));

            // No precision is passed, so the allowed decimal places come from the shared
            // DecimalPrecision check.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.WARNING,
                PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
        }


		#endregion
	}
}
