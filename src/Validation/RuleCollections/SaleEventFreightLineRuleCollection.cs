/*
 * Registers one save-time error for a freight line on a sale event: its AccountId must pass the
 * freight link account check, tagged with AR00292Codes.FreightAccountNotIncomeAccountG and a false
 * flag.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleEventFreightLineRuleCollection : RuleCollection<ISaleEventFreightLine>
    {
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";

        public SaleEventFreightLineRuleCollection()
        {
            // The check lives in FinanceLineValidation, the same class the financial line
            // collections use, and reports against AccountId.
            Add(new BusinessRule(FinanceLineValidation.ValidationSaleInvoiceFreightLineLinkedAccount,
                Severity.Error, PROPERTY_LINE_ACCOUNTID, "Freight must use the Income Account for freight link account.",
                RuleType.SaveOnly, AR00292Codes.FreightAccountNotIncomeAccountG, false));
        }
    }
}
