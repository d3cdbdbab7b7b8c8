/*
 * Re-exposes four framework validation codes as constants, so callers use these names while the
 * values stay those of ValidationFramework.ValidationCodes.
 */
namespace VALNEVIK.Huxley.API.ValidationCodes
{
    /// <summary>
    /// The validation codes of the entitlement payroll categories, under the group name the payroll services use.
    /// </summary>
    public static class PayrollESP
    {
        /// <summary>
        /// The two delete codes differ only in what the category is still referenced by: a
        /// calculation basis or standard pay.
        /// </summary>
        public const ValidationFramework.ValidationCodes EntitlementPayCatDelete_OkWithReferencesToCalcBasis = ValidationFramework.ValidationCodes.EntitlementPayCatDelete_OkWithReferencesToCalcBasis;

        public const ValidationFramework.ValidationCodes EntitlementPayCatDelete_OkWithReferencesToStdPay = ValidationFramework.ValidationCodes.EntitlementPayCatDelete_OkWithReferencesToStdPay;

        /// <summary>
        /// Each constant must name an existing framework member, so renaming that member breaks
        /// compilation here.
        /// </summary>
        public const ValidationFramework.ValidationCodes EntitlementPayCat_UpdateAMountNowReferencedByStdPay = ValidationFramework.ValidationCodes.EntitlementPayCat_UpdateAMountNowReferencedByStdPay;

        public const ValidationFramework.ValidationCodes EntitlementPayCat_UpdateAmountCanNoLongerReferenceStdPay = ValidationFramework.ValidationCodes.EntitlementPayCat_UpdateAmountCanNoLongerReferenceStdPay;
    }
}
