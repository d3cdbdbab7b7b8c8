// Stand-in for the ARLive service bridge (a separate assembly, VALNEVIK.ARLive.ServiceBridge, that
// ARLiveBridge.RunNewStack loads by name to reach the ARLive online services). The name is resolved to this
// assembly. The online services cannot be had: no company file is registered with them.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.MSuper;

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
