/*
 * Offers the sale quote prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreateSaleQuoteFromTemplateAction and its ISAPI counterpart. Both attributes name
 * IPromptUserToCreateSaleQuoteFromTemplateActionService and use ProductCode.None and
 * ComplianceRegion.None. All members of both implemented service interfaces come from the base
 * class, since only the constructor is declared here.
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
	[RegisterProfiledType(typeof(IPromptUserToCreateSaleQuoteFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateSaleQuoteFromTemplateActionService))]
	public class PromptUserToCreateSaleQuoteFromTemplateActionService : ActionServiceBase<IPromptUserToCreateSaleQuoteFromTemplateAction, ISAPIPromptUserToCreateSaleQuoteFromTemplateAction>, ISAPIPromptUserToCreateSaleQuoteFromTemplateActionService, IPromptUserToCreateSaleQuoteFromTemplateActionService
	{
		/// <summary>
		/// Passes cf straight through to ActionServiceBase. The class stores nothing of its own.
		/// </summary>
		public PromptUserToCreateSaleQuoteFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
