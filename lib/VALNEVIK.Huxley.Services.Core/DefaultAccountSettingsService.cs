using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// The rest of the partial DefaultAccountSettingsService: which linked accounts each of its rules covers.
    /// </summary>
    public partial class DefaultAccountSettingsService
    {
        /// <summary>
        /// Linked accounts that must be set.
        /// </summary>
        private DefaultAccountSettingType[] AccountIdNotBlankTypes =>
            new[]
            {
                DefaultAccountSettingType.UndepositedFundsAccount,
                DefaultAccountSettingType.ElectronicPaymentsAccount,
                DefaultAccountSettingType.TransferBankAccount,
                DefaultAccountSettingType.RetainedEarnings,
                DefaultAccountSettingType.CurrentEarnings,
                DefaultAccountSettingType.HistoricalAccount
            };

        /// <summary>
        /// Linked accounts that must be set in Australian files of the larger products.
        /// </summary>
        private DefaultAccountSettingType[] AuAccountIdNotBlankTypes =>
            new[]
            {
                DefaultAccountSettingType.SalesTaxAccount
            };

        /// <summary>
        /// Linked accounts that must be a bank or credit card account.
        /// </summary>
        private DefaultAccountSettingType[] MustBeBankOrCreditCardTypes =>
            new[]
            {
                DefaultAccountSettingType.UndepositedFundsAccount,
                DefaultAccountSettingType.ElectronicPaymentsAccount,
                DefaultAccountSettingType.TransferBankAccount
            };

        private DefaultAccountSettingType[] UsuallyAssetTypes =>
            new[]
            {
                DefaultAccountSettingType.SalesOfInventoryTaxableAccount
            };

        private DefaultAccountSettingType[] UsuallyIncomeTypes =>
            new[]
            {
                DefaultAccountSettingType.DefaultFreightIncomeAccount,
                DefaultAccountSettingType.EarnedRevenue
            };

        private DefaultAccountSettingType[] UsuallyLiabilityTypes =>
            new[]
            {
                DefaultAccountSettingType.ItemReceiptsAccount,
                DefaultAccountSettingType.TrackingPayablesAccount,
                DefaultAccountSettingType.CustomerDepositsLiabilityAccount
            };

        private DefaultAccountSettingType[] UsuallyExpenseOrCostOfSalesTypes =>
            new[]
            {
                DefaultAccountSettingType.PurchasesOfInventoryTaxableAccount,
                DefaultAccountSettingType.PurchasesAccount,
                DefaultAccountSettingType.FreightAccount
            };
    }
}
