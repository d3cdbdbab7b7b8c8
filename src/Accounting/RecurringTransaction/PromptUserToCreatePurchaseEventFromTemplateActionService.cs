/*
 * Makes the purchase event prompt available as an action service by closing ActionServiceBase over
 * IPromptUserToCreatePurchaseEventFromTemplateAction and its ISAPI counterpart. Both attributes
 * register and expose the type under IPromptUserToCreatePurchaseEventFromTemplateActionService,
 * with ProductCode.None and ComplianceRegion.None. The class declares no members, so the base
 * class supplies everything both implemented service interfaces require.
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
	[RegisterProfiledType(typeof(IPromptUserToCreatePurchaseEventFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreatePurchaseEventFromTemplateActionService))]
	public class PromptUserToCreatePurchaseEventFromTemplateActionService : ActionServiceBase<IPromptUserToCreatePurchaseEventFromTemplateAction, ISAPIPromptUserToCreatePurchaseEventFromTemplateAction>, ISAPIPromptUserToCreatePurchaseEventFromTemplateActionService, IPromptUserToCreatePurchaseEventFromTemplateActionService
	{
		/// <summary>
		/// Forwards the company file to the base constructor and does nothing else. The company
		/// file is the only input the service is built from.
		/// </summary>
		public PromptUserToCreatePurchaseEventFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
