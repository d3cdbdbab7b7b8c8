/*
 * Provides the purchase quote prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreatePurchaseQuoteFromTemplateAction and its ISAPI counterpart. Both attributes
 * refer to IPromptUserToCreatePurchaseQuoteFromTemplateActionService with ProductCode.None and
 * ComplianceRegion.None. Since the class body holds only a constructor, the base class carries all
 * of the behaviour behind both service interfaces.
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
	[RegisterProfiledType(typeof(IPromptUserToCreatePurchaseQuoteFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreatePurchaseQuoteFromTemplateActionService))]
	public class PromptUserToCreatePurchaseQuoteFromTemplateActionService : ActionServiceBase<IPromptUserToCreatePurchaseQuoteFromTemplateAction, ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction>, ISAPIPromptUserToCreatePurchaseQuoteFromTemplateActionService, IPromptUserToCreatePurchaseQuoteFromTemplateActionService
	{
		/// <summary>
		/// Forwards the company file to the base constructor. This class holds no fields, so the
		/// base constructor is the only place where cf is used.
		/// </summary>
		public PromptUserToCreatePurchaseQuoteFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
