/*
 * Tests invoice event notifications, the email sending limit and the smart email preferences
 * updater against a shared company file. The notification test dispatches one sale twice: first
 * while the file is offline with the setting off, then while it is online with the setting on. The
 * client must record a single send, which shows that only the second dispatch goes out. The email
 * test compares a small and a large batch of resources. The preferences test checks that the
 * updater rejects a null argument and that the setting rewrites the preferences XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.EmailLimit;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Services;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class NotificationAndEmailTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// A sale that only has its unique id (the notification reads nothing else).
        /// </summary>
        public class Sale : global::System.Reflection.DispatchProxy
        {
            public Guid? Uid { get; private set; }

            /// <summary>
            /// Builds a proxy that implements ISaleEvent and stores the given id on it. The cast
            /// back to Sale works because DispatchProxy.Create returns an instance of the proxy
            /// class.
            /// </summary>
            public static ISaleEvent With(Guid uid)
            {
                var sale = Create<ISaleEvent, Sale>();
                ((Sale)(object)sale).Uid = uid;
                return sale;
            }

            /// <summary>
            /// Every interface member call lands here. Only the getter named get_UID returns the
            /// stored id, and every other member returns null.
            /// </summary>
            protected override object Invoke(global::System.Reflection.MethodInfo targetMethod, object[] args)
            {
                return targetMethod.Name == "get_UID" ? Uid : null;
            }
        }

        private readonly TestCompanyFile _file;

        public NotificationAndEmailTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InvoiceNotifications_GoOutOnlyForOnlineFilesWithTheSettingOn()
        {
            // The client records each send in its Sent list, which the asserts at the end read.
            var client = new PopeyeClient(new PopeyeConfiguration("key", "https://notifications.invalid/"));
            var service = new PopeyeNotificationService(_file.CompanyFile, client, LogManager.GetLogger("test"), new PopeyeSyncNotificationDispatcher());
            var sale = Sale.With(Guid.NewGuid());

            // On this first dispatch the file has no cloud guid and the setting is off, so nothing
            // should be sent.
            service.DispatchInvoicesEvent(new ISaleEvent[] { sale }, PopeyeInvoicesEventTypes.InvoicesUpdated);
            _file.CompanyFile.CloudDataFileGuid = Guid.NewGuid();
            _file.Application.Settings.PopeyeInvoiceNotifications = true;
            // The finally block restores the offline guid and the setting even if the dispatch
            // throws, because the file and the settings are shared by other tests.
            try
            {
                service.DispatchInvoicesEvent(new ISaleEvent[] { sale }, PopeyeInvoicesEventTypes.InvoicesUpdated);
            }
            finally
            {
                _file.CompanyFile.CloudDataFileGuid = Guid.Empty;
                _file.Application.Settings.PopeyeInvoiceNotifications = false;
            }

            // A single send proves the first dispatch was dropped. Its invoice ids hold the sale's
            // UID as text, and its event type is the enum member's name.
            var sent = Assert.Single(client.Sent);
            Assert.Equal(sale.UID.ToString(), Assert.Single(sent.InvoiceIds));
            Assert.Equal("InvoicesUpdated", sent.EventType);
        }

        [Fact]
        public void EmailLimit_RefusesASendOverTheLimit()
        {
            var service = _file.Application.CreateService<IEmailLimitService>(_file.CompanyFile);

            // Three invoices are allowed. Forty invoices plus twenty statements, sixty resources
            // in all, are refused with EmailLimitExceeded.
            var small = service.CanSendEmail(new Dictionary<EmailResourceType, int> { { EmailResourceType.Invoice, 3 } }, new[] { "Invoice" }, new[] { "Hello" });
            var large = service.CanSendEmail(new Dictionary<EmailResourceType, int> { { EmailResourceType.Invoice, 40 }, { EmailResourceType.Statement, 20 } }, new[] { "Invoice" }, new[] { "Hello" });

            Assert.True(small.CanSend);
            Assert.False(large.CanSend);
            Assert.Equal(ValidationCodes.EmailLimitExceeded, large.ValidationResults.Code);
        }
    }
}

namespace Huxley.Services.Tests.Core
{
    using global::System.Data;
    using global::System.Xml.Linq;
    using VALNEVIK.Huxley.Services.Core.SmartEmailPreferences;

    public class SmartEmailPreferencesTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SmartEmailPreferencesTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Updater_SwitchesACloudFileToOnlineEmailWithProfileOne()
        {
            var preferences = XElement.Parse("<CompanyPreferences><DefaultSendEmailProfileId>0</DefaultSendEmailProfileId><IsOnlineEmail>false</IsOnlineEmail></CompanyPreferences>");
            var setting = new SmartEmailPreferencesSetting { CompanyFile = _file.CompanyFile };
            var updater = new SmartEmailPreferencesSettingUpdater();

            // Calling the updater directly with this setting throws ArgumentNullException.
            // UpdateCompanyReferencesTable on the setting instead rewrites the XML in place,
            // changing the default profile id from 0 to 1 and IsOnlineEmail from false to true.
            Assert.Throws<ArgumentNullException>(() => updater.UpdateSmartEmailPreferencesSetting(true, preferences, setting));
            setting.UpdateCompanyReferencesTable(preferences);

            Assert.Equal("1", preferences.Element("DefaultSendEmailProfileId").Value);
            Assert.Equal("true", preferences.Element("IsOnlineEmail").Value);
        }
    }
}
