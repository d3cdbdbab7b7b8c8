/*
 * Offers the sale event prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreateSaleEventFromTemplateAction and its ISAPI counterpart. Both attributes name
 * IPromptUserToCreateSaleEventFromTemplateActionService, using ProductCode.None and
 * ComplianceRegion.None. Both implemented service interfaces are satisfied entirely by the base
 * class, because nothing else is declared here.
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
	[RegisterProfiledType(typeof(IPromptUserToCreateSaleEventFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateSaleEventFromTemplateActionService))]
	public class PromptUserToCreateSaleEventFromTemplateActionService : ActionServiceBase<IPromptUserToCreateSaleEventFromTemplateAction, ISAPIPromptUserToCreateSaleEventFromTemplateAction>, ISAPIPromptUserToCreateSaleEventFromTemplateActionService, IPromptUserToCreateSaleEventFromTemplateActionService
	{
		/// <summary>
		/// Hands cf to ActionServiceBase unchanged. The service keeps no state beyond what the base
		/// class holds.
		/// </summary>
		public PromptUserToCreateSaleEventFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
