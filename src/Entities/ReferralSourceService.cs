/*
 * Checks and prepares the deletion of referral source records, and finds them by description.
 * Delete validation calls IsReferralSourceUsedOnSale, which asks the sale event, order and quote
 * services in turn. The pre-delete hook clears the source from quote, order and event templates.
 * Each of these services is created per call from the company file's application and cast to its
 * ISAPI interface, all sharing the caller's data session.
 */
namespace VALNEVIK.Huxley.Services.Entities
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Linq;
	using VALNEVIK.Huxley.API.Configuration;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
	using VALNEVIK.Huxley.ServiceModel;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Services.Core;
	using VALNEVIK.Huxley.ValidationFramework;

	#endregion

	/// <summary>Business Logic Service for <see cref="IReferralSource"/> entities.</summary>
	[EndpointContract(typeof(Huxley.API.Services.Entities.IIntReferralSourceService))]
	[RegisterProfiledType(typeof(Huxley.API.Services.Entities.IReferralSourceService), ProductCode.Huxley, ComplianceRegion.Australia)]
	public class ReferralSourceService : BusinessObjectService<IReferralSource, ISAPIReferralSource>, ISAPIReferralSourceService
	{
		public ReferralSourceService(ICompanyFile cf)
			: base(cf)
		{
		}

		protected override IEnumerable<Huxley.API.Core.Validation.IValidationResult> PerformDeleteValidation(Huxley.API.Core.IDataSession ds, Huxley.API.Entities.IReferralSource itemToDelete)
		{
			var retValue = new List<Huxley.API.Core.Validation.IValidationResult>();

			// One error result is added when any sale event, order or quote still points at this
			// id; an unused source gets an empty list.
			if (IsReferralSourceUsedOnSale(ds, itemToDelete.Id))
			{
				retValue.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.ErrReferralSourceUsedOnSale,
					Severity = Huxley.API.Core.Validation.Severity.Error
				});
			}

			return retValue;
		}
		/// <summary>
		/// Templates are not checked during validation; their references to this id are removed
		/// within the same session ds.
		/// </summary>
		protected override void OnBeforeItemDelete(IDataSession ds, IReferralSource itemToDelete)
		{
			(CompanyFile.Application.CreateService<Huxley.API.Services.Entities.ISaleQuoteTemplateService>(CompanyFile) as ISAPISaleQuoteTemplateService)
				.RemoveReferralSourceReferencedByEventTemplates(ds, itemToDelete.Id);

			(CompanyFile.Application.CreateService<Huxley.API.Services.Entities.ISaleOrderTemplateService>(CompanyFile) as ISAPISaleOrderTemplateService)
				.RemoveReferralSourceReferencedByEventTemplates(ds, itemToDelete.Id);

			(CompanyFile.Application.CreateService<Huxley.API.Services.EventTemplates.ISaleEventTemplateService>(CompanyFile) as ISAPISaleEventTemplateService)
				.RemoveReferralSourceReferencedByEventTemplate(ds, itemToDelete.Id);
		}

		public bool IsReferralSourceUsedOnSale(IDataSession ds, int referralSourceId)
		{
			// The checks run in the order events, orders, quotes, and the first match returns true
			// without querying the rest.
			if ((CompanyFile.Application.CreateService<Huxley.API.Services.Accounting.ISaleEventService>(CompanyFile) as ISAPISaleEventService)
				.HasEventsReferenceReferralSourceId(ds, referralSourceId))
			{
				return true;
			}

			if ((CompanyFile.Application.CreateService<Huxley.API.Services.Accounting.ISaleOrderService>(CompanyFile) as ISAPISaleOrderService)
				.HasOrdersReferenceReferralSourceId(ds, referralSourceId))
			{
				return true;
			}

			if ((CompanyFile.Application.CreateService<Huxley.API.Services.Accounting.ISaleQuoteService>(CompanyFile) as ISAPISaleQuoteService)
				.HasQuotesReferenceReferralSourceId(ds, referralSourceId))
			{
				return true;
			}

			return false;
		}
		public IReferralSource GetReferralSourceByDescription(IDataSession ds, string description)
		{
			// Null or empty input returns null without a query, but a whitespace-only description
			// passes and is trimmed to empty.
			if (!string.IsNullOrEmpty(description))
			{
				// Only the argument is trimmed, so " Web" finds a stored "Web" but never a stored
				// " Web". SingleOrDefault throws if two items match, and ds must be an IUnitOfWork
				// or the cast throws.
				return Repository.GetAllItemsE((IUnitOfWork)ds).Where(c => c.Description == description.Trim()).SingleOrDefault();
			}

			return null;
		}
	}
}
