/*
 * Exposes the cash receipt event prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreateCashReceiptEventFromTemplateAction and its ISAPI counterpart, without adding
 * members of its own. Both attributes name the
 * IPromptUserToCreateCashReceiptEventFromTemplateActionService interface with ProductCode.None and
 * ComplianceRegion.None. Because the class also implements the ISAPI service interface, every
 * member either interface requires has to be supplied by the base class.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Persistence;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
	/// <summary>
	/// A wrapper around ActionServiceBase replicating the (EntityName)Service naming convention.
	/// </summary>
	[RegisterProfiledType(typeof(IPromptUserToCreateCashReceiptEventFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateCashReceiptEventFromTemplateActionService))]
	public class PromptUserToCreateCashReceiptEventFromTemplateActionService : ActionServiceBase<IPromptUserToCreateCashReceiptEventFromTemplateAction, ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction>, ISAPIPromptUserToCreateCashReceiptEventFromTemplateActionService, IPromptUserToCreateCashReceiptEventFromTemplateActionService
	{
		/// <summary>
		/// Passes the company file straight to the base constructor. This class keeps no state of
		/// its own, so all behaviour with cf, including what happens when it is null, is decided by
		/// ActionServiceBase.
		/// </summary>
		public PromptUserToCreateCashReceiptEventFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
