/*
 * Assembles the validation rule set for ISaleEvent entities from checks in SaleEventValidation,
 * plus one regular-expression check from CommonBusinessRules. Each rule binds a check method to a
 * severity, the property name it is tied to, a message and RuleType.Generic. Warnings cover
 * advisory cases such as duplicate numbers, account choice, negative-inventory stock, credit limit
 * and layout. Errors cover stock, card state, line-type mixes and payment schedules. The
 * validateLayout argument decides only whether the layout rule is added, and every other rule is
 * registered either way.
 */
using System;
using System.Linq;

using VALNEVIK.ARLive.Dynamic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleEvent entity types.
	///</summary>
	public class SaleEventRuleCollection : RuleCollection<ISaleEvent>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
        public SaleEventRuleCollection(Boolean validateLayout) : base()
		{
            #region Rules
            // This rule is registered at warning severity, so a sale number that contains the
            // reporting wildcard characters is flagged rather than raised as an error. The pattern
            // is applied inside CommonBusinessRules.RegularExpressionMatch.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch,
                                    Severity.Warning,
                                    PROPERTY_EVENTID,
                                    "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your sale number.",
                                    RuleType.Generic));
            // Both duplicate checks are warnings. The journal-number check is tied to EventId, and
            // the customer PO check below is tied to ReferenceForCard.
            this.Add(new BusinessRule(SaleEventValidation.ValidationDuplicateSaleInvoice,
                                    Severity.Warning,
                                    PROPERTY_EVENTID,
                                     "Duplicate journal number warning",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationDuplicateCustomerPO,
                                    Severity.Warning,
                                    PROPERTY_REFERENCE_FOR_CARD,
                                     "Duplicate Customer PO number warning",
                                    RuleType.Generic));
            // Both account checks are warnings tied to AccountId. By their messages, this one
            // concerns the allocation account being an income account, and the next one concerns
            // the asset account used for receivables.
            this.Add(new BusinessRule(SaleEventValidation.ValidationAssetAccountWarning,
                                    Severity.Warning,
                                    PROPERTY_ACCOUNTID,
                                     "The account used to allocate a sale is usually an income account.",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationTradeDebtorAccount,
                                    Severity.Warning,
                                    PROPERTY_ACCOUNTID,
                                     "The account should use the asset Account for tracking receivable.",
                                    RuleType.Generic));
            // This is an error tied to UnitAmount, and its message covers the combined quantity
            // and current value outcome.
            this.Add(new BusinessRule(SaleEventValidation.ValidateCurrentValue,
                                    Severity.Error,
                                    PROPERTY_ITEM_UNITAMOUNT,
                                    "Result in invalid quantity and current value",
                                    RuleType.Generic));
            // UnitCount carries two stock rules. This warning-level rule is for negative
            // inventory, and the error-level rule below has a near-identical message. Which one
            // reports in a given case is decided inside the two SaleEventValidation methods.
            this.Add(new BusinessRule(SaleEventValidation.ValidateUnitCountForNegativeInventory,
                                    Severity.Warning,
                                    PROPERTY_ITEM_UNITCOUNT,
                                    "Insufficient stock to record transaction for negative inventory",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidateUnitCount,
                                     Severity.Error,
                                     PROPERTY_ITEM_UNITCOUNT,
                                     "Insufficient stock to record transaction",
                                     RuleType.Generic));
            // One message covers both a credit hold and an invalid card type, so the message alone
            // does not show which condition failed.
            this.Add(new BusinessRule(SaleEventValidation.ValidateCard,
                                    Severity.Error,
                                    PROPERTY_CARDID,
                                    "Customer Credit is on hold or Invalid CardType",
                                    RuleType.Generic));
            // The line-structure rules here are all errors tied to the Lines collection as a
            // whole, because they judge the mix of lines rather than any single line.
            this.Add(new BusinessRule(SaleEventValidation.ValidationSingleFreightLine,
                                   Severity.Error,
                                   PROPERTY_LINES,
                                   "Must be a single freight line.",
                                   RuleType.Generic));
            // By its message, a historical line must stand alone: exactly one of them, with no
            // other line type beside it.
            this.Add(new BusinessRule(SaleEventValidation.ValidationSingleHistoricalLineAndNoOtherLineType,
                                  Severity.Error,
                                  PROPERTY_LINES,
                                  "Must be one and only Historical line.",
                                  RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationSingleFreightLine,
                                  Severity.Error,
                                  PROPERTY_LINES,
                                  "Must be a single freight line.",
                                  RuleType.Generic));
            // By its message, every line on the sale must share one layout type. The template
            // collection registers its own version of this check.
            this.Add(new BusinessRule(SaleEventValidation.ValidationLayoutTypes,
                                 Severity.Error,
                                 PROPERTY_LINES,
                                 "Cannot Have Different Layout Types on the same Sale Event.",
                                 RuleType.Generic));
            // Exceeding the credit limit is reported at warning severity against the sale's
            // Amount.
            this.Add(new BusinessRule(SaleEventValidation.ValidationCreditLimit,
                                    Severity.Warning,
                                    PROPERTY_AMOUNT,
                                    "Exceeds Credit Limit.",
                                    RuleType.Generic));
            // The payment schedule rules that follow are all errors tied to PaymentSchedules. They
            // cover these cases: the balance due matches, each receivable amount is above zero,
            // the schedule count is in range, the due dates are valid, online payment is enabled,
            // and the total receivable matches the sale total.
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesBalanceMismatch,
                                    Severity.Error,
                                    PROPERTY_PAYMENT_SCHEDULES,
                                    "Payment schedules balance must match sale balance due.",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesReceivableAmountGreaterThanZero,
                                    Severity.Error,
                                    PROPERTY_PAYMENT_SCHEDULES,
                                    "Each schedule should have a receivable amount greater than zero.",
                                    RuleType.Generic));
            // The range of 2 to 12 appears only in the message text. The bounds themselves are
            // applied inside ValidationPaymentSchedulesTerms.
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesTerms,
                                     Severity.Error,
                                     PROPERTY_PAYMENT_SCHEDULES,
                                     "The number of payment schedules should be between 2 and 12.",
                                     RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesDueDate,
                                    Severity.Error,
                                    PROPERTY_PAYMENT_SCHEDULES,
                                    "At least one payment schedule has set an invalid due date.",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesOnlinePaymentMethodOn,
                                     Severity.Error,
                                     PROPERTY_PAYMENT_SCHEDULES,
                                     "You should enable online payment for part payment.",
                                     RuleType.Generic));
            // This rule is separate from the balance-due rule above. By its message, it compares
            // the schedules' total receivable against the sale's total amount rather than against
            // the balance due.
            this.Add(new BusinessRule(SaleEventValidation.ValidationPaymentSchedulesReceivableAmountMismatch,
                                     Severity.Error,
                                     PROPERTY_PAYMENT_SCHEDULES,
                                     "Payment schedules total receivable amount must match sale total amount.",
                                     RuleType.Generic));
            //Ported the below validation from Sale only when Layout is evaluated.  The reason is the line template will not have the 
            //layout until the templated is converted.  Therefore we will skip this check in the conversion process when Layout is not
            //evaluated
            if (validateLayout)
            {
                // This rule is added last and only when validateLayout is true, and its severity
                // is a warning. With validateLayout set to false, the collection holds every other
                // rule and omits only this one.
                this.Add(new BusinessRule(SaleEventValidation.ValidationLayout,
                                        Severity.Warning,
                                        PROPERTY_LAYOUT,
                                        "Invoice Layout must be specified.",
                                        RuleType.Generic));
            }

            #endregion Rules

        }
        #endregion Constructor

        #region Constant
        /// <summary>
        /// These are the property name strings passed with the rules. EventId, AccountId,
        /// UnitCount, Lines and PaymentSchedules are each shared by more than one rule.
        /// </summary>
        const string PROPERTY_EVENTID = "EventId";
        const string PROPERTY_ACCOUNTID = "AccountId";
        const string PROPERTY_ITEM_UNITCOUNT = "UnitCount";
        const string PROPERTY_ITEM_UNITAMOUNT = "UnitAmount";
        const string PROPERTY_CARDID = "CardId";
        const string PROPERTY_LINES = "Lines";
        const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";
        const string PROPERTY_AMOUNT = "Amount";
        const string PROPERTY_LAYOUT = "Layout";
        const string PROPERTY_PAYMENT_SCHEDULES = "PaymentSchedules";
        #endregion Constant
    }
}
