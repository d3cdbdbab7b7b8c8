/*
 * Notifies the Popeye service of invoice events on company files that are online and have the
 * Popeye invoice notification setting on. One entry point takes sale events directly; the other
 * takes receive-payment events and resolves the sale events they reference through the sale event
 * service. Both then pass the file's cloud guid, the sale event UIDs and the event type to the
 * Popeye client inside a delegate run by a dispatcher, asynchronous unless another is injected.
 * Failures at each stage are logged as warnings and swallowed, so a notification problem never
 * fails the caller. The client and sale event service are created on first use and kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ProductManagement.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Services;

namespace VALNEVIK.Huxley.Services.Core
{
    [RegisterProfiledType(typeof(IPopeyeNotificationService), ProductCode.Unknown, ComplianceRegion.Unknown)]
    public class PopeyeNotificationService : Service, IPopeyeNotificationService
    {
        private readonly ILogger _logger;
        private IPopeyeClient _popeyeClient;
        private ISaleEventService _saleEventService;

        private readonly IPopeyeNotificationDispatcher _dispatcher;

#pragma warning disable 1591

        /// <summary>
        /// With the single-argument constructor _dispatcher stays null, so each call builds a new
        /// asynchronous dispatcher rather than caching one.
        /// </summary>
        private IPopeyeNotificationDispatcher GetDispatcher()
        {
            return _dispatcher ?? (new PopeyeAsyncNotificationDispatcher() as IPopeyeNotificationDispatcher);
        }
        
        /// <summary>
        /// Not cached: without an injected logger, each call asks LogManager for the class logger
        /// again.
        /// </summary>
        private ILogger GetLogger()
        {
            return _logger ?? LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Built on first use from the developer key and API URL in the application's configuration
        /// settings, then reused for later notifications.
        /// </summary>
        private IPopeyeClient GetPopeyeClient()
        {
            return _popeyeClient ?? (_popeyeClient =
                new PopeyeClient(new PopeyeConfiguration(CompanyFile.Application.ConfigurationSettings.PopeyeApiDeveloperKey, CompanyFile.Application.ConfigurationSettings.PopeyeApiUrl)));
        }

        private ISaleEventService GetSaleEventService()
        {
            return _saleEventService ?? (_saleEventService = CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile));
        }

        public PopeyeNotificationService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Lets the client, logger and dispatcher be supplied; any null argument leaves the lazy
        /// default for that member in force.
        /// </summary>
        public PopeyeNotificationService(ICompanyFile cf, IPopeyeClient popeyeClient, ILogger logger, IPopeyeNotificationDispatcher dispatcher) : base(cf)
        {
            _dispatcher = dispatcher;
            _popeyeClient = popeyeClient;
            _logger = logger;
        }

        public void DispatchInvoicesEvent(IEnumerable<IReceivePaymentEvent> events, string eventType)
        {
            // Checked before extraction so that no sale events are loaded when notifications are
            // off.
            if (!IsPopeyeInvoiceNotificationsEnabled())
            {
                return;
            }

            _performDispatchInvoicesUpdatedEvent(ExtractSaleEvents(events), eventType);
        }

        public void DispatchInvoicesEvent(IEnumerable<ISaleEvent> events, string eventType)
        {
            if (!IsPopeyeInvoiceNotificationsEnabled())
            {
                return;
            }

            _performDispatchInvoicesUpdatedEvent(events, eventType);
        }

        /// <summary>
        /// Pulls the SaleEvents from the ReceivePaymentEvent objects that are passed.
        /// ReceivePaymentEvent objects don't have any totals on them as they can contain multiple sales events within them.
        /// </summary>
        /// <param name="events"></param>
        /// <returns></returns>
        private IEnumerable<ISaleEvent> ExtractSaleEvents(IEnumerable<IReceivePaymentEvent> events)
        {
            // Starts empty, and stays empty for null or empty input, for no sale-event lines, or
            // after a failure; an empty result makes the dispatch step do nothing.
            IEnumerable<ISaleEvent> saleEvents = new List<ISaleEvent>();

            if (events != null)
            {
                // Materialised once so the Any check and the SelectMany below do not enumerate the
                // caller's sequence twice.
                var eventsArray = events as IReceivePaymentEvent[] ?? events.ToArray();

                if (eventsArray.Any())
                {
                    try
                    {
                        //Extract the saleEvent ids from the receivePaymentEvents' lines
                        var saleEventIds = eventsArray.SelectMany(i => i.Lines)
                            .Where(x => x is IReceivePaymentToSaleEventLine)
                            .Select(x => ((IReceivePaymentToSaleEventLine) x).SaleEventId)
                            .ToArray();

                        // Only IReceivePaymentToSaleEventLine lines contribute ids, and duplicates
                        // are not removed; when none exist, the sale event service is never
                        // called.
                        if (saleEventIds.Any())
                        {
                            //Get the sales events from the ids just extracted.
                            saleEvents = GetSaleEventService().GetMultipleItemsById(saleEventIds);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Swallowed so a lookup failure only drops the notification and never
                        // fails the payment operation.
                        GetLogger().LogException(LogLevel.Warn, "Failed to extract sale events for popeye notification task", ex);
                    }
                }
            }

            return saleEvents;
        }

        /// <summary>
        /// Dispatches an asynchronous invoice notification to Popeye for the given sale
        /// event and event type.
        /// </summary>
        /// <param name="saleEvents">The sale events for which to notify Popeye</param>
        /// <param name="eventType">The type of event to notify Popeye about</param>
        private void _performDispatchInvoicesUpdatedEvent(IEnumerable<ISaleEvent> saleEvents, string eventType)
        {
            if (saleEvents != null)
            {
                var events = saleEvents as ISaleEvent[] ?? saleEvents.ToArray();

                if (events.Any())
                {
                    try
                    {
                        // The logger, client, guid string and UID strings are captured before
                        // dispatch, so the delegate works only on these values after this method
                        // returns.
                        var logger = GetLogger();
                        //Store a reference to the POST client.
                        var client = GetPopeyeClient();
                        //Store a reference to the Company File Id.
                        var cfid = CompanyFile.CloudDataFileGuid.ToString();
                        //Get the sale event ids.
                        var saleEventIds = events.Map(i => i.UID.ToString());

                        // With the default asynchronous dispatcher this returns at once and the
                        // request completes later; with PopeyeSyncNotificationDispatcher it blocks
                        // until the request completes. Errors from the request are logged inside
                        // the delegate.
                        GetDispatcher().Dispatch(async () =>
                        {
                            try
                            {
                                await client.DispatchInvoicesEvent(cfid, saleEventIds, eventType);
                            }
                            catch (Exception taskEx)
                            {
                                logger.LogException(LogLevel.Warn, "Failed to notify popeye of invoice modification", taskEx);
                            }
                        }, logger);
                    }
                    catch (Exception ex)
                    {
                        // Covers failures before dispatch, such as building the client from
                        // configuration or reading the file's guid.
                        GetLogger().LogException(LogLevel.Warn, "Failed to start popeye notification task", ex);
                    }
                }
            }
        }

        private bool IsPopeyeInvoiceNotificationsEnabled()
        {
            // Both must hold: the file is online and the PopeyeInvoiceNotifications setting is on.
            return CompanyFile.IsOnlineFile && CompanyFile.Application.ConfigurationSettings.PopeyeInvoiceNotifications;
        }
    }
}
