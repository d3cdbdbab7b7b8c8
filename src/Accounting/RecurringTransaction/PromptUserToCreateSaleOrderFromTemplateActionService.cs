/*
 * Offers the sale order prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreateSaleOrderFromTemplateAction and its ISAPI counterpart. The attributes point
 * at IPromptUserToCreateSaleOrderFromTemplateActionService with ProductCode.None and
 * ComplianceRegion.None. No members are added, so the base class supplies every member the two
 * service interfaces require.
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
	[RegisterProfiledType(typeof(IPromptUserToCreateSaleOrderFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateSaleOrderFromTemplateActionService))]
	public class PromptUserToCreateSaleOrderFromTemplateActionService : ActionServiceBase<IPromptUserToCreateSaleOrderFromTemplateAction, ISAPIPromptUserToCreateSaleOrderFromTemplateAction>, ISAPIPromptUserToCreateSaleOrderFromTemplateActionService, IPromptUserToCreateSaleOrderFromTemplateActionService
	{
		/// <summary>
		/// Forwards the company file to the base constructor. Nothing else runs at construction
		/// time.
		/// </summary>
		public PromptUserToCreateSaleOrderFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
