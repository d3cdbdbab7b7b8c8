/*
 * Builds the validation rule set for ISaleOrderFinancialLineTemplate entities. It has the same
 * three rules and messages as the financial line collection, but it draws the tax check from
 * FinanceTaxCodeLineValidation. Its two coded rules carry template-specific ValidationCodes
 * values.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderFinancialLineTemplate entity types.
	///</summary>
	public class SaleOrderFinancialLineTemplateRuleCollection : RuleCollection<ISaleOrderFinancialLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderFinancialLineTemplateRuleCollection()
			: base()
		{
            #region Rules
            // The tax check is paired with SalesTemplateAccountNotAvailableChoice. The
            // non-template collection uses SalesAccountNotAvailableChoice with a different check
            // class.
            this.Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationTaxCodeType,
                                    Severity.Error,
                                    PROPERTY_TAXCODEID,
                                    "Import Duty and Input taxed are invalid tax types for deposits.",
                                    RuleType.Generic,
                                    ValidationCodes.SalesTemplateAccountNotAvailableChoice,
                                    false));
            // This is the same income-account check the non-template collection uses, and it stays
            // at warning severity. Only the paired code differs, SalesTemplateAccountWarningChoice
            // here.
            this.Add(new BusinessRule(FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount,
                                    Severity.Warning,
                                    PROPERTY_LINE_ACCOUNTID,
                                     "The account used to allocate a sale is usually an income account.",
                                    RuleType.Generic,
                                    ValidationCodes.SalesTemplateAccountWarningChoice,
                                    false));
            // This rule carries no ValidationCodes value, and the false flag is absent as well.
            this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
                                    Severity.Error,
                                    PROPERTY_AMOUNT,
                                    "The amount field has incorrect decimal precision",
                                    RuleType.Generic));

            #endregion Rules
        }
		#endregion Constructor

        #region Constant
        /// <summary>
        /// These constants are passed as the property argument of each rule above.
        /// </summary>
        const string PROPERTY_TAXCODEID = "TaxCodeId";
        const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        const string PROPERTY_AMOUNT = "Amount";
        #endregion Constant
	}
}
