/*
 * Builds the rule set for purchase quote financial lines with three checks: the account type on
 * AccountId, the tax code type on TaxCodeId and the decimal precision of Amount. The first two
 * rules also pass RuleType.NONE, a ValidationCodes entry and false, which the third rule leaves
 * out.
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
	/// Business rule component for PurchaseQuoteFinancialLine
	/// </summary>
	public class PurchaseQuoteFinancialLineRuleCollection : RuleCollection<IPurchaseQuoteFinancialLine>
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
		public PurchaseQuoteFinancialLineRuleCollection()
		{
            // Registered at ERROR severity with its own ValidationCodes entry, so a failure can be
            // told apart by code as well as by message.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning, Severity.ERROR,
				PROPERTY_ACCOUNT_ID, "The account is usually an expense or cost account.", RuleType.NONE, ValidationCodes.WARNING_NonItemlinePurchaseAccountType, false));

            // The LCT tax-code check comes from TaxableLineValidation and carries the
            // LCT_PurchaseLCTTaxCode code.
            Add(new BusinessRule(TaxableLineValidation.ValidationPurchaseTaxCodeType, Severity.WARNING,
				PROPERTY_TAX_CODE_ID, "TaxCodeId should not be LCT type.", RuleType.NONE, ValidationCodes.LCT_PurchaseLCTTaxCode, false));

            // DecimalPrecision receives no precision here, so the allowed number of decimal places
            // is set inside that shared check.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.WARNING,
                PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
        }

        #endregion
    }
}
