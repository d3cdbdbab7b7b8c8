using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Processes a sale container (a draft being finalised): the sale is saved on the container's account through the
    /// sale service, with its rules, journal and balances.
    /// </summary>
    [RegisterProfiledType(typeof(ISaleContainerService), ProductCode.Unspecified, ComplianceRegion.Unspecified)]
    public class SaleContainerService : Service, ISaleContainerService
    {
        public SaleContainerService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        public void ProcessContainer(SaleEventContainer container, out int saleEventId, out Guid saleEventUid, out int cardId, out string eventId)
        {
            var saleEvent = container.SaleEvent;
            saleEvent.AccountId = container.AccountId;
            var saved = CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile).InsertItem(saleEvent);
            saleEventId = saved.Id;
            saleEventUid = saved.UID ?? Guid.Empty;
            cardId = saved.CardId ?? 0;
            eventId = saved.EventId;
        }
    }
}
