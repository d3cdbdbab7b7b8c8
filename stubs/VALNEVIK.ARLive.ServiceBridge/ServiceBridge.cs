// Stand-in for the ARLive service bridge (a separate assembly, VALNEVIK.ARLive.ServiceBridge, that
// ARLiveBridge.RunNewStack loads by name to reach the ARLive online services). The name is resolved to this
// assembly. The online services cannot be had: no company file is registered with them, and the year-end process
// that they run for a company file only moves it into its next financial year here.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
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
        /// The year-end process of the online services: the file's current financial year moves on by one and ends
        /// in the month given (the closing entries and purges of that process are not made here).
        /// </summary>
        public static StartNewFinancialYearService.StartNewFinancialYearContainerReturn InvokeStartNewFinancialYearProcess(
            ICompanyFile companyFile, IStartNewFinancialYearContainer container, bool ignoreWarnings)
        {
            var file = (ISAPICompanyFile)companyFile;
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
