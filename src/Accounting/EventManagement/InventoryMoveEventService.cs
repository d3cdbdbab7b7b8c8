/*
 * Exposes inventory move events as a service, inheriting insert, update, delete, preview and
 * reversal handling from its generic base classes. The constructor registers an
 * InventoryMoveEventLifeCycleVisitor, so those lifecycle calls also create or reverse inventory
 * move transactions. GetNewLine authorizes the caller and then asks the move event repository for
 * a blank line.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	[RegisterProfiledType(typeof(IInventoryMoveEventService))]
	[EndpointContract(typeof (IIntInventoryMoveEventService))]
	public class
		InventoryMoveEventService : 
			NonFinancialInventoryEventManagementBase
				<IInventoryMoveEvent, ISAPIInventoryMoveEvent, IInventoryMoveEventLine>, ISAPIInventoryMoveEventService, 
			IIntInventoryMoveEventService, IInventoryMoveEventService
	{
		public InventoryMoveEventService(ICompanyFile cf) : base(cf)
		{
			InventoryMoveEventLifeCycleVisitor visitor = new InventoryMoveEventLifeCycleVisitor(cf);
			// Registration happens in the constructor, so the visitor is in place before any
			// lifecycle call reaches LifeCycleVisitorList.
			LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
		}

		[RequiredFeature(ProductFeature.EventManagement)]
		public IInventoryMoveEventLine GetNewLine()
		{
			// Authorization is checked before the repository is touched. The method also carries
			// the EventManagement feature requirement, and the cast assumes the repository is an
			// IInventoryMoveEventRepository.
			Authorize();
			return ((IInventoryMoveEventRepository)this.Repository).GetNewLine();
		}
	}
}
