/*
 * Builds the fixed set of save-time checks for company preferences. The constructor registers each
 * check with the base RuleCollection<ICompanyPreferences> as a BusinessRule that binds a handler
 * delegate to a severity, a property name taken from the string constants, a message and
 * RuleType.SaveValidation. The same CommonBusinessRules.StringMaxLength check and the same
 * email-variable check are attached to all twenty-four email subject and body names. The remaining
 * handlers come from CompanyPreferencesValidation and cover category tracking, default tax codes,
 * period locking, timesheets and daily ageing. The class adds no fields other than constants, so
 * every instance carries the same 57 rules in the same order.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// All of the class's behaviour sits in the constructor. The rule set is filled once, when the
    /// collection is built, and nothing here adds or removes rules afterwards. Callers that need
    /// different rules for company preferences must change the registrations below rather than
    /// configure an instance.
    /// </summary>
    public class CompanyPreferencesRuleCollection : RuleCollection<ICompanyPreferences>
    {
        /// <summary>
        /// Each constant is the property name a rule is registered against, passed as the third
        /// BusinessRule argument. A misspelt value still compiles, so it would attach a rule to a
        /// name other than the one intended. The values must be kept exactly as the names the rules
        /// are meant to target.
        /// </summary>
        private const string PROPERTY_TRACK_CATEGORIES = "TrackCategories";
        /// <summary>
        /// The constants from here through DefaultAmendmentPaySummaryEmailBody come in subject/body
        /// pairs, twelve pairs in all. Every one of these 24 names receives two Error rules in the
        /// constructor: a maximum-length check and an email-variable check. A new email template
        /// property therefore needs a constant here plus one entry in each of the two blocks below
        /// to be treated like the rest.
        /// </summary>
        private const string PROPERTY_DEFAULT_SALE_INV_EMAIL_SUBJECT = "DefaultSaleInvoiceEmailSubject";
        private const string PROPERTY_DEFAULT_SALE_INV_EMAIL_BODY = "DefaultSaleInvoiceEmailBody";
        private const string PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_SUBJECT = "DefaultSaleQuoteEmailSubject";
        private const string PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_BODY = "DefaultSaleQuoteEmailBody";
        private const string PROPERTY_DEFAULT_SALE_ORDER_EMAIL_SUBJECT = "DefaultSaleOrderEmailSubject";
        private const string PROPERTY_DEFAULT_SALE_ORDER_EMAIL_BODY = "DefaultSaleOrderEmailBody";
        private const string PROPERTY_DEFAULT_PURCH_INV_EMAIL_SUBJECT = "DefaultPurchaseInvoiceEmailSubject";
        private const string PROPERTY_DEFAULT_PURCH_INV_EMAIL_BODY = "DefaultPurchaseInvoiceEmailBody";
        private const string PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_SUBJECT = "DefaultPurchaseQuoteEmailSubject";
        private const string PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_BODY = "DefaultPurchaseQuoteEmailBody";
        private const string PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_SUBJECT = "DefaultPurchaseOrderEmailSubject";
        private const string PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_BODY = "DefaultPurchaseOrderEmailBody";
        private const string PROPERTY_DEFAULT_STATEMENT_EMAIL_SUBJECT = "DefaultStatementEmailSubject";
        private const string PROPERTY_DEFAULT_STATEMENT_EMAIL_BODY = "DefaultStatementEmailBody";
        private const string PROPERTY_DEFAULT_RECEIPT_EMAIL_SUBJECT = "DefaultReceiptEmailSubject";
        private const string PROPERTY_DEFAULT_RECEIPT_EMAIL_BODY = "DefaultReceiptEmailBody";
        private const string PROPERTY_DEFAULT_REMIT_EMAIL_SUBJECT = "DefaultRemitEmailSubject";
        private const string PROPERTY_DEFAULT_REMIT_EMAIL_BODY = "DefaultRemitEmailBody";
        private const string PROPERTY_DEFAULT_PAYSLIP_EMAIL_SUBJECT = "DefaultPaySlipEmailSubject";
        private const string PROPERTY_DEFAULT_PAYSLIP_EMAIL_BODY = "DefaultPaySlipEmailBody";
        private const string PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_SUBJECT = "DefaultNewPaySummaryEmailSubject";
        private const string PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_BODY = "DefaultNewPaySummaryEmailBody";
        private const string PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_SUBJECT = "DefaultAmendmentPaySummaryEmailSubject";
        private const string PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_BODY = "DefaultAmendmentPaySummaryEmailBody";
        /// <summary>
        /// These four tax-code names each get exactly one Error rule, and each is bound to its own
        /// CompanyPreferencesValidation handler rather than a shared one. Customer and supplier
        /// defaults, and tax status versus freight, are therefore validated separately.
        /// </summary>
        private const string PROPERTY_DEFAULT_CUSTOMER_TAX_STATUS_TAXCODEID = "DefaultCustomerTaxStatusTaxCodeId";
        private const string PROPERTY_DEFAULT_SUPPLIER_TAX_STATUS_TAXCODEID = "DefaultSupplierTaxStatusTaxCodeId";
        private const string PROPERTY_DEFAULT_CUSTOMER_FREIGHT_TAXCODEID = "DefaultCustomerFreightTaxCodeId";
        private const string PROPERTY_DEFAULT_SUPPLIER_FREIGHT_TAXCODEID = "DefaultSupplierFreightTaxCodeId";
        /// <summary>
        /// AllowNegativeInventory is declared but is not passed to any rule registered in this
        /// constructor, so no rule here is keyed by it. The four names after it each have one rule,
        /// three of them warnings and one an error.
        /// </summary>
        private const string PROPERTY_ALLOW_NEGATIVE_INVENTORY = "AllowNegativeInventory";
        private const string PROPERTY_LOCK_PERIODS = "LockPeriods";
        private const string PROPERTY_USE_TIMESHEET = "UseTimesheets";
        private const string PROPERTY_USE_TIMESHEET_ACTION = "UseTimesheetsAction";
        private const string PROPERTY_USE_DAILY_AGING = "UseDailyAging";
        /// <summary>
        /// Adds the rules in five groups: the category-tracking warning, the 24 length checks, the
        /// 24 email-variable checks, the four default tax-code checks, and the lock-period,
        /// timesheet and daily-ageing rules. Every rule uses RuleType.SaveValidation, so all of
        /// them belong to the save-validation kind. Only the category, lock-period and two
        /// timesheet rules are warnings; every other rule here is an error.
        /// </summary>
        public CompanyPreferencesRuleCollection()
        {
            // This rule is a warning, not an error, and is keyed to TrackCategories. Its message
            // tells the user that turning category tracking off also turns off category reports.
            // The decision about when the warning applies lies in TestCategoryDisableWarning, so
            // this entry supplies only the severity, the property name and the user-facing text.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestCategoryDisableWarning), VALNEVIK.Huxley.API.Core.Validation.Severity.Warning, PROPERTY_TRACK_CATEGORIES, "Disabling category tracking will cause category reports to be disabled.", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // The block from here to the amendment pay summary body registers one StringMaxLength
            // rule per email subject and body name, 24 in all, each at Error severity. The handler
            // is the generic one from CommonBusinessRules, so the limit applied is decided there,
            // not here; this file gives it only the property name and a short message naming that
            // property.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_INV_EMAIL_SUBJECT, "Max length DefaultSaleInvoiceEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_INV_EMAIL_BODY, "Max length DefaultSaleInvoiceEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_SUBJECT, "Max length DefaultSaleQuoteEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_BODY, "Max length DefaultSaleQuoteEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_ORDER_EMAIL_SUBJECT, "Max length DefaultSaleOrderEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_ORDER_EMAIL_BODY, "Max length DefaultSaleOrderEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_INV_EMAIL_SUBJECT, "Max length DefaultPurchaseInvoiceEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_INV_EMAIL_BODY, "Max length DefaultPurchaseInvoiceEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_SUBJECT, "Max length DefaultPurchaseQuoteEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_BODY, "Max length DefaultPurchaseQuoteEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_SUBJECT, "Max length DefaultPurchaseOrderEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_BODY, "Max length DefaultPurchaseOrderEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // Statement subject and body follow the purchase names in this length block. In the
            // email-variable block further down, the receipt pair comes before the statement pair
            // instead. Both blocks still cover the same 24 names, so the ordering differs but the
            // coverage does not.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_STATEMENT_EMAIL_SUBJECT, "Max length DefaultStatementEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_STATEMENT_EMAIL_BODY, "Max length DefaultStatementEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_RECEIPT_EMAIL_SUBJECT, "Max length DefaultReceiptEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_RECEIPT_EMAIL_BODY, "Max length DefaultReceiptEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_REMIT_EMAIL_SUBJECT, "Max length DefaultRemitEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_REMIT_EMAIL_BODY, "Max length DefaultRemitEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PAYSLIP_EMAIL_SUBJECT, "Max length DefaultPaySlipEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PAYSLIP_EMAIL_BODY, "Max length DefaultPaySlipEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_SUBJECT, "Max length DefaultNewPaySummaryEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_BODY, "Max length DefaultNewPaySummaryEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // The final pair of the length block, the amendment pay summary subject and body,
            // mirrors the new pay summary pair directly above it. Each pair keeps subject before
            // body, the same order used throughout the constant list.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_SUBJECT, "Max length DefaultAmendmentPaySummaryEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_BODY, "Max length DefaultAmendmentPaySummaryEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));

            // Second pass over the same 24 email names, this time with
            // CompanyPreferencesValidation.ValidateEmailVariables at Error severity. Each email
            // property therefore ends up with two independent error rules, so one value can fail
            // on length, on its variables, or on both. The messages in this block name the
            // property checked, for example DefaultSaleInvoiceEmailSubject here.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_INV_EMAIL_SUBJECT, "Email variable in DefaultSaleInvoiceEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_INV_EMAIL_BODY, "Email variable in DefaultSaleInvoiceEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_SUBJECT, "Email variable in DefaultSaleQuoteEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_QUOTE_EMAIL_BODY, "Email variable in DefaultSaleQuoteEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_ORDER_EMAIL_SUBJECT, "Email variable in DefaultSaleOrderEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SALE_ORDER_EMAIL_BODY, "Email variable in DefaultSaleOrderEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_INV_EMAIL_SUBJECT, "Email variable in DefaultPurchaseInvoiceEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_INV_EMAIL_BODY, "Email variable in DefaultPurchaseInvoiceEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_SUBJECT, "Email variable in DefaultPurchaseQuoteEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_QUOTE_EMAIL_BODY, "Email variable in DefaultPurchaseQuoteEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_SUBJECT, "Email variable in DefaultPurchaseOrderEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PURCH_ORDER_EMAIL_BODY, "Email variable in DefaultPurchaseOrderEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // The receipt pair is registered here, ahead of the statement pair on the next two
            // lines. In the length block the statement pair came first. Anyone matching the two
            // blocks line by line to find a missing property should compare by name, not by
            // position.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_RECEIPT_EMAIL_SUBJECT, "Email variable in DefaultReceiptEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_RECEIPT_EMAIL_BODY, "Email variable in DefaultReceiptEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_STATEMENT_EMAIL_SUBJECT, "Email variable in DefaultStatementEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_STATEMENT_EMAIL_BODY, "Email variable in DefaultStatementEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_REMIT_EMAIL_SUBJECT, "Email variable in DefaultRemitEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_REMIT_EMAIL_BODY, "Email variable in DefaultRemitEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PAYSLIP_EMAIL_SUBJECT, "Email variable in DefaultPaySlipEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_PAYSLIP_EMAIL_BODY, "Email variable in DefaultPaySlipEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_SUBJECT, "Email variable in DefaultNewPaySummaryEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_NEW_PAY_SUMMARY_EMAIL_BODY, "Email variable in DefaultNewPaySummaryEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_SUBJECT, "Email variable in DefaultAmendmentPaySummaryEmailSubject", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // Last email-variable rule, for the amendment pay summary body. After this line, every
            // one of the 24 email names has been given exactly one length rule and one variable
            // rule.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateEmailVariables), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_AMENDMENT_PAY_SUMMARY_EMAIL_BODY, "Email variable in DefaultAmendmentPaySummaryEmailBody", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));

            // The four tax-code rules pass string.Empty as the message, unlike the length and
            // variable rules, which carry fixed text. These rules therefore bring no message of
            // their own from this file. Each uses a dedicated handler matched to its property, for
            // example TestValidDefaultCustomerFreightTaxCode for DefaultCustomerFreightTaxCodeId.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestValidDefaultCustomerFreightTaxCode), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_CUSTOMER_FREIGHT_TAXCODEID, string.Empty, VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // The customer tax-status code is checked by its own handler, separate from the
            // customer freight code on the line above. A preference object can fail either check
            // independently, since each is a separate rule.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestValidDefaultCustomerTaxCode), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_CUSTOMER_TAX_STATUS_TAXCODEID, string.Empty, VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestValidDefaultSupplierFreightTaxCode), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SUPPLIER_FREIGHT_TAXCODEID, string.Empty, VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // This line completes the tax-code group with the supplier tax-status code. The
            // supplier pair mirrors the customer pair, each handler being bound to the matching
            // constant.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestValidDefaultSupplierTaxCode), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DEFAULT_SUPPLIER_TAX_STATUS_TAXCODEID, string.Empty, VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));

            // The lock-period rule is a warning, and like the tax-code rules it passes an empty
            // message. The handler name describes it as deciding whether turning on the
            // LockPeriods preference is allowed. What it tests is left wholly to
            // ValidateIfAllowTurnOnLockPeriodPreference.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateIfAllowTurnOnLockPeriodPreference), VALNEVIK.Huxley.API.Core.Validation.Severity.Warning, PROPERTY_LOCK_PERIODS, string.Empty, VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // Warning keyed to the name "UseTimesheets", held in PROPERTY_USE_TIMESHEET. Its
            // message says that changing the preference stops entry of timesheets and of payroll
            // categories on activity slips.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestUseTimesheetsWarning), VALNEVIK.Huxley.API.Core.Validation.Severity.Warning, PROPERTY_USE_TIMESHEET, "By changing this preference you will no longer be able to enter timesheets or payroll categories on activity slips.", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // Companion warning to the timesheet rule above, keyed to UseTimesheetsAction with its
            // own handler. Its message differs in one respect: changing this preference stops the
            // selection of activities on timesheets, rather than timesheet entry as a whole.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.TestUseTimesheetsActionWarning), VALNEVIK.Huxley.API.Core.Validation.Severity.Warning, PROPERTY_USE_TIMESHEET_ACTION, "By changing this preference you will no longer be able to select activities on timesheets or payroll categories on activity slips.", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
            // The only rule in the last group registered as an Error rather than a Warning. It is
            // keyed to the UseDailyAging name and bound to ValidateDailyAgeingPeriod. Its fixed
            // message requires the three daily ageing periods to increase from the first to the
            // third, giving 30, 60 and 90 days as an example of a valid sequence.
            this.Add(new BusinessRule(new BusinessRuleHandler(CompanyPreferencesValidation.ValidateDailyAgeingPeriod), VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_USE_DAILY_AGING, "The daily ageing periods must increase from the first ageing period through the third period. For example: 30, 60, and 90 days.", VALNEVIK.Huxley.API.Core.Validation.RuleType.SaveValidation));
        }
    }
}
