/*
 * Builds the validation rule set for ISaleOrderFinancialLine entities: a tax-code-type error, an
 * income-account warning and an amount decimal-precision error. The first two use the
 * seven-argument BusinessRule form, which also carries a ValidationCodes value and a false flag.
 * The precision rule uses the five-argument form without them.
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
	///This rule collection is used by SaleOrderFinancialLine entity types.
	///</summary>
	public class SaleOrderFinancialLineRuleCollection : RuleCollection<ISaleOrderFinancialLine>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderFinancialLineRuleCollection()
			: base()
		{
            #region Rules
            // The tax code check comes from TaxableLineValidation. The template collection uses
            // FinanceTaxCodeLineValidation for the same message.
            this.Add(new BusinessRule(TaxableLineValidation.ValidationTaxCodeType,
                                    Severity.Error,
                                    PROPERTY_TAXCODEID,
                                    "Import Duty and Input taxed are invalid tax types for deposits.",
                                    RuleType.Generic,
                                    ValidationCodes.SalesAccountNotAvailableChoice,
                                    false));
            // The template collection uses the same check method, but this collection pairs it
            // with SalesAccountWarningChoice instead of the template's code.
            this.Add(new BusinessRule(FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount,
                                    Severity.Warning,
                                    PROPERTY_LINE_ACCOUNTID,
                                     "The account used to allocate a sale is usually an income account.",
                                    RuleType.Generic,
                                    ValidationCodes.SalesAccountWarningChoice,
                                    false));
            // The generic precision check from CommonBusinessRules is tied to Amount, and no
            // ValidationCodes value is passed with it.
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
        /// AccountId and Amount are the same strings that other line collections use, each declared
        /// locally in its own class.
        /// </summary>
        const string PROPERTY_TAXCODEID = "TaxCodeId";
        const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        const string PROPERTY_AMOUNT = "Amount";
        #endregion Constant
    }
}
