using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The parameters of the rules whose bounds are not in their messages, by the interface the rule collection
    /// is for and the rule's name (property and test).
    /// </summary>
    public static class BusinessRuleParameters
    {
        private static readonly Dictionary<string, RuleParameter[]> Parameters = new Dictionary<string, RuleParameter[]>
        {
            { "ICard.CardImage_ImageMaxLength", new[] { new RuleParameter("MaxLength", "200000") } },
            { "IContactLog.ElapseTime_ElapseTimeMaxValue", new[] { new RuleParameter("MaxValue", "6000") } },
            { "ICard.Addresses_AddressesMaxCount", new[] { new RuleParameter("MaxCount", "5") } },
            { "ICard.Tags_TagsMaxCount", new[] { new RuleParameter("MaxCount", "10") } },
            { "ICard.CustomListValues_CustomListValuesMax", new[] { new RuleParameter("MaxCount", "3") } },
            { "ICard.CustomFieldValues_CustomFieldValuesMax", new[] { new RuleParameter("MaxCount", "3") } },
            { "IItem.ItemImage_ImageMaxLength", new[] { new RuleParameter("MaxLength", "200000") } },
            // The address lines of the payment summary details are 38 characters, as the annual report holds them
            // (their messages name the line's number, not its length).
            { "IPaymentSummaryCompanyDetails.StreetAddress1_StringMaxLength", new[] { new RuleParameter("MaxLength", "38") } },
            { "IPaymentSummaryCompanyDetails.StreetAddress2_StringMaxLength", new[] { new RuleParameter("MaxLength", "38") } },
            { "IPaymentSummaryProviderContactDetails.Address1_StringMaxLength", new[] { new RuleParameter("MaxLength", "38") } },
            { "IPaymentSummaryProviderContactDetails.Address2_StringMaxLength", new[] { new RuleParameter("MaxLength", "38") } },
            { "IEmployee.PayAllocations_PayAllocationsMinCount", new[] { new RuleParameter("MinCount", "1") } },
            { "IEmployee.PayAllocations_PayAllocationsMaxCount", new[] { new RuleParameter("MaxCount", "3") } },
            { "IEmployee.PayAllocations_PayAllocationsMaxPercentage", new[] { new RuleParameter("MaxPercentage", "100") } },
            // A payslip goes to one e-mail address: a name, an @ and a domain with a dot.
            { "IEmployeePayrollDetails.PaySlipEmail_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") } },
            // The one theme that a template can be made in: the theme of the template that a new company file gets.
            { "IFormTemplateSettings.Theme_ValidationTheme", new[] { new RuleParameter("Theme", "Neo") } },
            // A purchase from a supplier without an ABN is checked above 75 (ex tax, the amount below which no ABN is
            // asked for); a line whose tax code needs the ABN passes only at the rate 0.
            { "IPurchaseOrder.Lines_ValidationSupplierHasABNNumber", new[] { new RuleParameter("MinimumAmount", "75"), new RuleParameter("ExemptTaxRate", "0") } },
            { "IPurchaseQuote.Lines_ValidationSupplierHasABNNumber", new[] { new RuleParameter("MinimumAmount", "75"), new RuleParameter("ExemptTaxRate", "0") } },
            { "IPurchaseEvent.Lines_ValidationSupplierHasABNNumber", new[] { new RuleParameter("MinimumAmount", "75"), new RuleParameter("ExemptTaxRate", "0") } },
            // A sale's or purchase's number holds no '*', which reports take as a wildcard (as the message says).
            { "IPurchaseOrder.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            { "IPurchaseQuote.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            { "IPurchaseEvent.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            { "ISaleEvent.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            { "ISaleOrder.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            { "ISaleQuote.EventId_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^[^*]*$") } },
            // A BSB, as the message's "999-999 format" says.
            { "IFormPaymentSettings.BankNumber_RegularExpressionMatch", new[] { new RuleParameter("Pattern", @"^\d{3}-\d{3}$") } },
        };

        public static IEnumerable<RuleParameter> For(Type type, string ruleName)
        {
            return Parameters.TryGetValue(type.Name + "." + ruleName, out var parameters)
                ? parameters
                : Enumerable.Empty<RuleParameter>();
        }
    }
}
