/*
 * Rules for bank feed rules, each setting a code in args.Result and returning false on failure.
 * They cover a unique name checked through the rule service, a category that is required by
 * preferences except on invoice and bill rules, and a card that is mandatory on invoice and bill
 * rules. For spend money rules, a taxable payments reporting selection and a supplier card must
 * come together. Two rules cover that pairing: SupplierRequiredForTaxablePaymentsReporting within
 * spend money rules, and TaxablePaymentsReportingMustBeNullForNonSpendMoney on the other types,
 * which forbids any selection.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class BankFeedRuleValidation
    {
        public static bool NameMustBeUnique(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;

            var service = args.CompanyFile.Application.CreateService<IBankFeedRuleService>(args.CompanyFile);
            var ruleByName = service.GetItemByName(rule.Name);

            // Finding a rule with the same Id means this rule is being saved again under its own
            // name, so it passes. For example, rule 5 named "Fuel" that finds rule 5 passes, but
            // one that finds rule 7 fails with BankFeedRuleNameExists.
            if (ruleByName != null && ruleByName.Id != rule.Id)
            {
                args.Result.Code = ValidationCodes.BankFeedRuleNameExists;
                return false;
            }

            return true;
        }

        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;
            // Invoice and bill rules are exempt; other types need a category only when categories
            // are tracked and the preference demands it.
            if (rule.BankFeedRuleType != BankFeedRuleType.InvoiceRule && rule.BankFeedRuleType != BankFeedRuleType.BillRule)
            {
                var preferences = args.Context.Preferences;
                if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Required)
                {
                    if (!rule.CategoryId.HasValue)
                    {
                        args.Result.Code = ValidationCodes.BankFeedRuleCategoryIdRequired;
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool CardRequiredforInvoice(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;
            // Invoice rules must name a card; every other type passes here.
            if (rule.BankFeedRuleType == BankFeedRuleType.InvoiceRule)
            {
                if (!rule.CardId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CardRequiredForInvoice;
                    return false;
                }
            }

            return true;
        }

        public static bool CardRequiredforBill(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;
            // Bill rules must name a card, in the same way as invoice rules above.
            if (rule.BankFeedRuleType == BankFeedRuleType.BillRule)
            {
                if (!rule.CardId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CardRequiredForBill;
                    return false;
                }
            }

            return true;
        }
        public static bool SupplierRequiredForTaxablePaymentsReporting(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;
            // Only spend money rules are checked here; their non-spend-money counterpart is
            // TaxablePaymentsReportingMustBeNullForNonSpendMoney.
            if (rule.BankFeedRuleType == BankFeedRuleType.SpendMoney)
            {
                ICard card = null;

                // The card is loaded only when CardId is set, so card stays null both for no card
                // and for an id the service does not return.
                if (rule.CardId.HasValue)
                {
                    var cardService = args.CompanyFile.Application
                        .CreateService<ICardService>(args.CompanyFile);
                    card = cardService.GetItemById(rule.CardId.Value);
                }

                if (rule.TaxablePaymentsReporting.HasValue)
                {
                    // With a reporting selection, a missing card or a card of any type other than
                    // Supplier fails.
                    if (card == null || card.Type != CardType.Supplier)
                    {
                        args.Result.Code = ValidationCodes.BankFeedRuleTaxablePaymentsReportingSupplierRequired;
                        return false;
                    }
                }
                else
                {
                    //  Checking payee versus taxable reporting selection
                    if (card != null && card.Type == CardType.Supplier)
                    {
                        // The reverse case: a supplier card with no reporting selection also
                        // fails. The outcomes are: selection with supplier passes, no selection
                        // with non-supplier or no card passes, and both mismatches fail.
                        args.Result.Code = ValidationCodes.BankFeedRuleTaxablePaymentsReportingIncorrectSelection;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool TaxablePaymentsReportingMustBeNullForNonSpendMoney(object businessObject, BusinessRuleArgs args)
        {
            var rule = (IBankFeedRule)businessObject;
            // Any reporting selection on a rule type other than spend money fails, whatever card
            // it has.
            if (rule.TaxablePaymentsReporting.HasValue && rule.BankFeedRuleType != BankFeedRuleType.SpendMoney)
            {
                args.Result.Code = ValidationCodes.BankFeedRuleTaxablePaymentsReportingSelectionMustBeNoneForNonSpendMoneyType;
                return false;
            }
                
            return true;
        }
    }
}
