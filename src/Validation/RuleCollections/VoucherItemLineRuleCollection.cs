/*
 * Registers one field rule requiring an item on a voucher item line, using the shared
 * CommonBusinessRules.ItemRequired check with denied severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the Item line entity.
    /// </summary>
    public class VoucherItemLineRuleCollection : RuleCollection<IVoucherItemLine>
    {
        // Constants
        const string PROPERTY_LINE_ITEMID = "ItemId";

        //Constructor
        public VoucherItemLineRuleCollection()
        {
            // The property is named by the literal "ItemId", which the compiler does not check
            // against the line interface.
            Add(new BusinessRule(CommonBusinessRules.ItemRequired, Severity.Denied, PROPERTY_LINE_ITEMID, "The item must be specificed on an item line.", RuleType.Field));
        }
    }
}
