/*
 * Loads business events by id in two steps: it reads the stored event type, then fetches the event
 * through the repository for that concrete type. It also wraps static repository operations that
 * clear template references and update reportable status. The overloads without a session open and
 * dispose their own unit of work, and the others use the caller's session, which must be an
 * IUnitOfWork.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Compliance;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Core;

namespace Huxley.Services.System
{
	[RegisterProfiledType(typeof(ISAPIBusinessEventService), ProductCode.GlobalPayroll, ComplianceRegion.Australia)]
	public class BusinessEventService : Service, ISAPIBusinessEventService
	{
		public BusinessEventService(ICompanyFile cf) : base(cf) { }

		/// <summary>
		/// Opens a unit of work with true that lives only for this lookup and is disposed on
		/// return.
		/// </summary>
		public VALNEVIK.Huxley.API.Entities.IBusinessEventBase GetEventById(int eventId)
		{
			using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
				return GetEventById(ds, eventId);
		}

		/// <summary>
		/// Returns null when the type is not handled and also when the event found does not
		/// implement IBaseTransferEvent, because of the as cast.
		/// </summary>
		public IBaseTransferEvent GetTransferEventById(int eventId)
		{
			using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
				return GetEventById(ds, eventId) as IBaseTransferEvent;
		}

		/// <summary>
		/// Reads the event's type by id, then loads the event through the repository for the
		/// matching ISAPI interface. Example: a TransferMoney id is loaded through the
		/// ISAPITransferMoneyEvent repository. Any type not listed in the switch returns null
		/// without a second query.
		/// </summary>
		public VALNEVIK.Huxley.API.Entities.IBusinessEventBase GetEventById(IDataSession ds, int eventId)
		{
			IUnitOfWork uow = (IUnitOfWork)ds;

			switch (BusinessEventBaseRepository<IBusinessEventBase>.GetEventTypeById(uow, eventId))
			{
				case BusinessEventOfType.JournalVoucher:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPIGeneralAccountingEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.CashPayment:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.CashReceipt:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.Sale:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.Purchase:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.ReceiveItem:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.BuildItem:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPIBuildItemEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.InventoryAdjustment:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryAdjustmentEvent>().GetItemById(uow, eventId);
				case BusinessEventOfType.TransferMoney:
					return CompanyFile.RepositoryFactory.GetRepository<ISAPITransferMoneyEvent>().GetItemById(uow, eventId);
				default:
					return null;
			}
		}

		/// <summary>
		/// The session is cast to IUnitOfWork, which throws if it is another kind of session.
		/// </summary>
		public void RemoveEventTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId)
		{
			BusinessEventBaseRepository<IBusinessEventBase>.RemoveEventTemplateReferenceBySourceTemplateId((IUnitOfWork)ds, sourceTemplateId);
		}

		/// <summary>
		/// Works in a separate summary data session opened with false rather than in a caller's
		/// session. It submits that session's changes before disposing it, so callers have nothing
		/// left to submit.
		/// </summary>
		public void UpdateReportableStatus(IEnumerable<IReportablePaymentDTO> reportablePayments)
		{
			using (IUnitOfWork summaryContext = CompanyFile.GetSummaryDataSession(false))
			{
				BusinessEventBaseRepository<IBusinessEventBase>.UpdateReportableStatus(summaryContext, reportablePayments);
				((ISubmittableContext)summaryContext).SubmitChanges();
			}
		}
	}
}
