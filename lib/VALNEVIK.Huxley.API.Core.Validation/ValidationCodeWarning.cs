/*
 * Gives four warning codes under this class's name, each constant equal to the ValidationCodes
 * member of the same name. By their names they come in two pairs, one for purchase lines and one
 * for purchase order lines, each pair with a code for templates.
 */
namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes of the rules that warn.
    /// </summary>
    public static class ValidationCodeWarning
    {
        /// <summary>
        /// Because these are const, their values are copied into calling code when it is compiled,
        /// so changing one means rebuilding its callers.
        /// </summary>
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate;
    }
}
