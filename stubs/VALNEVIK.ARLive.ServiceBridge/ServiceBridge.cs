// Stand-in for the ARLive service bridge (a separate assembly, VALNEVIK.ARLive.ServiceBridge, that
// ARLiveBridge.RunNewStack loads by name to reach the ARLive online services). The name is resolved to this
// assembly. The online services cannot be had: no company file is registered with them, and the year-end process
// that they run for a company file is made here from the file's data: the year is closed and the file moves into its
// next financial year.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.System;
using Huxley.Services.System;

namespace VALNEVIK.ARLive.ServiceBridge
{
    public static class ServiceBridge
    {
        private const string BridgeAssemblyName = "VALNEVIK.ARLive.ServiceBridge";

        [ModuleInitializer]
        internal static void ResolveBridgeAssemblyHere()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                new AssemblyName(args.Name).Name == BridgeAssemblyName ? typeof(ServiceBridge).Assembly : null;
        }

        public static ILiveServiceRegisterStatus InvokeCheckAndUpdateLiveSuperRegistrationStatus(ICompanyFile companyFile)
        {
            if (companyFile == null)
            {
                throw new ArgumentNullException(nameof(companyFile));
            }
            return new RegisterStatus(LiveSuperRegisterEnum.Unregistered);
        }

        /// <summary>
        /// The year-end process of the online services: the income, cost of sales and expense accounts start the new
        /// year at zero, the year's earnings move from the current earnings account into retained earnings (the linked
        /// accounts, and their headers with them), and the file's current financial year moves on by one and ends in
        /// the month given (the purges of that process are not made here).
        /// </summary>
        public static StartNewFinancialYearService.StartNewFinancialYearContainerReturn InvokeStartNewFinancialYearProcess(
            ICompanyFile companyFile, IStartNewFinancialYearContainer container, bool ignoreWarnings)
        {
            var file = (ISAPICompanyFile)companyFile;
            using (var uow = file.GetNewUnitOfWork())
            {
                var accounts = (IAccountRepository)file.RepositoryFactory.GetRepository<ISAPIAccount>();
                var balances = (IAccountBalanceRepository)file.RepositoryFactory.GetRepository<ISAPIAccountBalance>();
                foreach (var balance in balances.GetItemsByAccountIds(uow, accounts.GetProfitAndLossAccountIds(uow)))
                {
                    balance.CurrentBalance = 0m;
                }
                var currentEarnings = accounts.GetItemById(uow, file.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.CurrentEarnings).AccountId.Value);
                var retainedEarnings = accounts.GetItemById(uow, file.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.RetainedEarnings).AccountId.Value);
                var earnings = balances.GetItemByAccountId(uow, currentEarnings.Id).CurrentBalance;
                var financial = file.Application.CreateService<ISAPIAccountFinancialService>(companyFile);
                financial.AddToAccountCurrentBalance(uow, currentEarnings, earnings, null, !currentEarnings.IsCredit, true);
                financial.AddToAccountCurrentBalance(uow, retainedEarnings, earnings, null, currentEarnings.IsCredit, true);
                uow.SubmitChanges();
            }
            var properties = file.AccountingProperties;
            file.Application.CreateService<IAccountingPropertiesService>(companyFile).UpdateAccountingProperties(
                properties.ConvertDate, container.LastMonth, properties.CurrentFiscalYear + 1, DateTime.Today);
            return new StartNewFinancialYearService.StartNewFinancialYearContainerReturn { ValidationResults = Enumerable.Empty<IValidationResult>() };
        }

        private sealed class RegisterStatus : ILiveServiceRegisterStatus
        {
            public RegisterStatus(LiveSuperRegisterEnum status)
            {
                LiveSuperServiceRegisterStatus = status;
            }

            public LiveSuperRegisterEnum LiveSuperServiceRegisterStatus { get; }
        }
    }
}
