/*
 * Registers eight error-level rules for an item register entry: checks on the history period and
 * year, a check that the item id exists, and five checks that stop sold and purchase units, sold
 * and purchase amounts and cost of sales from being edited for a future date. Each rule names,
 * through a lambda-derived property name, the field its message is reported against.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemRegisterRuleCollection : RuleCollection<IItemRegister>
    {
        private static readonly string PROPERTY_ITEMID = ObjectDescriber.GetName<IItemRegister, int>(r => r.ItemId);
        private static readonly string PROPERTY_YEAR = ObjectDescriber.GetName<IItemRegister, int>(r => r.Year);
        /// <summary>
        /// The period rule is tied to the Month member, so a period failure is reported against
        /// Month's name, not one called Period.
        /// </summary>
        private static readonly string PROPERTY_PERIOD = ObjectDescriber.GetName<IItemRegister, int>(r => r.Month);
        /// <summary>
        /// These five members are typed decimal? in the lambdas, one name for each future-date rule
        /// below.
        /// </summary>
        private static readonly string PROPERTY_SOLDUNITS = ObjectDescriber.GetName<IItemRegister, decimal?>(r => r.SoldUnits);
        private static readonly string PROPERTY_PURCHASEUNITS = ObjectDescriber.GetName<IItemRegister, decimal?>(r => r.PurchaseUnits);
        private static readonly string PROPERTY_SOLDAMOUNT = ObjectDescriber.GetName<IItemRegister, decimal?>(r => r.SoldAmount);
        private static readonly string PROPERTY_PURCHASEAMOUNT = ObjectDescriber.GetName<IItemRegister, decimal?>(r => r.PurchaseAmount);
        /// <summary>
        /// The cost-of-sales rule reports against the CostOfSales member even though the field and
        /// the message use COS.
        /// </summary>
        private static readonly string PROPERTY_COSAMOUNT = ObjectDescriber.GetName<IItemRegister, decimal?>(r => r.CostOfSales);

        public ItemRegisterRuleCollection()
        {
            // Period and year are checked by separate rules, each reporting against its own field,
            // so one entry can fail both.
            Add(
                new BusinessRule(ItemRegisterValidation.ValidateHistoryPeriod,
                    Severity.Error, PROPERTY_PERIOD, "History Period must be in between 1 to number of accounting period. Period before convention date is not allowed.", RuleType.None));
            Add(
                new BusinessRule(ItemRegisterValidation.ValidateHistoryYear,
                    Severity.Error, PROPERTY_YEAR, "History Year cann't < Convention Year.", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.ItemIdExists, Severity.Error, PROPERTY_ITEMID, "Item Id must exist", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.SoldUnitsForFutureDate,
                    Severity.Error, PROPERTY_SOLDUNITS, "Sold Units cannot be edited for future Date.", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.SoldAmountForFutureDate,
                    Severity.Error, PROPERTY_SOLDAMOUNT, "Sold Amount cannot be edited for future Date.", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.PurchaseUnitsForFutureDate,
                    Severity.Error, PROPERTY_PURCHASEUNITS, "Purchase units cannot be edited for future Date.", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.PurchaseAmountForFutureDate,
                    Severity.Error, PROPERTY_PURCHASEAMOUNT, "Purchase Amount cannot be edited for future Date.", RuleType.None));

            Add(
                new BusinessRule(ItemRegisterValidation.COSAmountForFutureDate,
                    Severity.Error, PROPERTY_COSAMOUNT, "COS Amount cannot be edited for future Date.", RuleType.None));
        }
    }
}
