/*
 * Provides the purchase order prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreatePurchaseOrderFromTemplateAction and its ISAPI counterpart. The two attributes
 * name IPromptUserToCreatePurchaseOrderFromTemplateActionService and pass ProductCode.None and
 * ComplianceRegion.None. No members are declared, so the base class fulfils both implemented
 * service interfaces.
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
	[RegisterProfiledType(typeof(IPromptUserToCreatePurchaseOrderFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreatePurchaseOrderFromTemplateActionService))]
	public class PromptUserToCreatePurchaseOrderFromTemplateActionService : ActionServiceBase<IPromptUserToCreatePurchaseOrderFromTemplateAction, ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction>, ISAPIPromptUserToCreatePurchaseOrderFromTemplateActionService, IPromptUserToCreatePurchaseOrderFromTemplateActionService
	{
		/// <summary>
		/// Passes cf unchanged to ActionServiceBase. Any validation of the company file, or failure
		/// on a bad one, therefore happens in the base constructor.
		/// </summary>
		public PromptUserToCreatePurchaseOrderFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
