/*
 * Serves Activity entities: it looks them up, works out a default billing rate, and checks and
 * carries out deletes. Each public overload without a session calls Authorize, opens a read-only
 * unit of work, and hands off to the overload that takes a session, so every read in one call
 * shares that unit of work. The rate is taken from the activity itself or from a customer or
 * employee card, depending on the activity's rate source. A delete is checked in turn against
 * activity slips, activity transactions and task registers. After the base delete, the task
 * registers for the activity are removed. Several methods cast the data session to IUnitOfWork, so
 * callers must pass a unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.TimeBilling
{
	/// <summary>
	/// Service for Activity entitites.
	/// </summary>
	[RegisterProfiledType(typeof(IActivityService),
		product: ProductCode.Huxley,
		compliance: ComplianceRegion.Nothing)]
	[EndpointContract(typeof(IIntActivityService))]
	public class ActivityService : BusinessObjectService<IActivity, API.TimeBilling.ISAPIActivity>, ISAPIActivityService, IIntActivityService
	{
		/// <summary>
		/// The company file goes to the base class and is the CompanyFile used below to create
		/// services and repositories.
		/// </summary>
		public ActivityService(ICompanyFile cf) : base(cf)
		{

		}

		#region Query Methods

		/// <summary>
		/// Gets an IActivity by its identifier
		/// </summary>
		/// <param name="identifier">The identifier</param>
		/// <returns>An IActivity or null if no IActivity was found with identifier.</returns>
		public IActivity GetActivityByIdentifier(string identifier)
		{
			Authorize();
			// The read-only unit of work is disposed when the using block ends, which is after the
			// lookup has returned its result.
			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				return GetActivityByIdentifier(uow, identifier);
			}
		}

		/// <summary>
		/// Gets the default rate based on inputs.
		/// </summary>
		/// <param name="activityId">Selected Activity.</param>
		/// <param name="employeeId">Selected Employee.</param>
		/// <param name="customerId">Selected Customer.</param>
		public decimal GetDefaultRate(int activityId, int? employeeId, int? customerId)
		{
			Authorize();
			// Same pattern as the identifier lookup: Authorize, then a read-only unit of work that
			// only lives for this one rate calculation.
			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				return GetDefaultRate(uow, activityId, employeeId, customerId);
			}
		}

		/// <summary>
		/// Returns BillingRate from the first detail of the collection that matches the card type.
		/// It returns 0 when that collection is null or empty, or when the type is none of
		/// customer, supplier or employee. For example, a customer card with two selling details
		/// returns the first one's rate.
		/// </summary>
		private decimal GetRateByCardId(IDataSession ds, int cardId)
		{
			decimal rate = 0;

			// The card is loaded through the card service with the caller's session, so it is read
			// in the same unit of work as the activity.
			Card card = (Card)((Services.API.Core.ISAPIBusinessObjectService<VALNEVIK.Huxley.API.Entities.ICard>)((Services.API.EntityServices.ISAPICardService)CompanyFile.Application
							.CreateService<ICardService>(CompanyFile))).GetItemById(ds, cardId);

			switch (card.Type)
			{
				case VALNEVIK.Huxley.API.Entities.CardType.Customer:
					if (card.CustomerSellingDetails != null && card.CustomerSellingDetails.Count > 0)
					{
						rate = card.CustomerSellingDetails.First().BillingRate;
					}
					break;
				case VALNEVIK.Huxley.API.Entities.CardType.Supplier:
					if (card.SupplierBuyingDetails != null && card.SupplierBuyingDetails.Count > 0)
					{
						rate = card.SupplierBuyingDetails.First().BillingRate;
					}
					break;
				case VALNEVIK.Huxley.API.Entities.CardType.Employee:
					if (card.EmployeePayrollDetails != null && card.EmployeePayrollDetails.Count > 0)
					{
						rate = card.EmployeePayrollDetails.First().BillingRate;
					}
					break;
			}
			return rate;
		}

		#endregion

		#region Delete

		/// <summary>
		/// The base delete runs first, then the activity's task registers are removed. The base
		/// result is returned unchanged, and the register removal runs whatever that result was.
		/// </summary>
		protected override bool DeleteItem(IDataSession ds, IActivity itemToDelete, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> results, bool returnValidationWarnings)
        {
            var deleteResult = base.DeleteItem(ds, itemToDelete, out results, returnValidationWarnings);
            RemoveTimeBillingTaskRegisterActivity((IUnitOfWork)ds, itemToDelete);
			return deleteResult;
		}

		/// <summary>
		/// Deletes registers by the activity's Id through the task registers service; this call is
		/// given only the Id, not the unit of work.
		/// </summary>
		private void RemoveTimeBillingTaskRegisterActivity(IUnitOfWork uow, IActivity item)
		{
            ((ITimeBillingTaskRegistersService)CompanyFile.Application
                            .CreateService<VALNEVIK.Huxley.Services.API.EntityServices.ISAPITimeBillingTaskRegistersService>(CompanyFile)).DeleteRegistersByTimeBillingTask(item.Id);
		}

		/// <summary>
		/// The three checks are exclusive and run in order, so at most one result is returned. An
		/// activity referenced by both a slip and a task register yields only the slip result. The
		/// slip and transaction results keep their default severity.
		/// </summary>
		protected override IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> PerformDeleteValidation(IDataSession ds, IActivity itemToDelete)
		{
			var validationResults = new List<VALNEVIK.Huxley.API.Core.Validation.IValidationResult>();

			//does an ActivitySlip reference this Activity
			if (this.IsActivityReferencedByActivitySlip(ds, itemToDelete))
			{
				validationResults.Add(new ValidationFramework.ValidationResult { BusinessObject = itemToDelete, Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.Activity_CannotBeDeletedWhenReferencedByActivitySlip });
			}
			//does an ActivityTransaction reference this Activity
			else if (this.IsActivityReferencedByActivityTransaction(ds, itemToDelete))
			{
				validationResults.Add(new ValidationFramework.ValidationResult { BusinessObject = itemToDelete, Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.Activity_CannotBeDeletedWhenReferencedByActivityTransaction });
			}
			//does a TimeBillingTaskRegister reference this Activity
			else
			{
				var activityImpl = ((Services.API.TimeBilling.ISAPIActivity)itemToDelete);

				if (((ITimeBillingTaskRegistersRepository)this.CompanyFile.RepositoryFactory.GetRepository<Services.API.TimeBilling.ISAPITimeBillingTaskRegisters>()).HasTimeBillingTaskRegisters((IUnitOfWork)ds, activityImpl.Id))
				{
					var result = new ValidationFramework.ValidationResult { BusinessObject = itemToDelete, Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.Activity_CannotBeDeletedWhenReferencedByTimeBillingTaskRegister };

                    // A task register reference is reported with Warn severity instead of the
                    // default the other two cases use.
                    result.Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Warn;

					validationResults.Add(result);
				}
			}

			return validationResults;
		}

		/// <summary>
		/// True when the slip service returns at least one slip for this activity's Id, queried
		/// through the same session.
		/// </summary>
		private bool IsActivityReferencedByActivitySlip(IDataSession ds, IActivity itemToDelete)
		{
			if (((Services.API.TimeBilling.Services.ISAPIActivitySlipService)this.CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.TimeBilling.IActivitySlipService>(CompanyFile))
				.GetActivitySlipsByActivityId(ds, itemToDelete.Id).Count() > 0)
			{
				return true;
			}

			return false;
		}

		private bool IsActivityReferencedByActivityTransaction(IDataSession ds, IActivity itemToDelete)
		{
			// Unlike the slip check, this service call takes only the activity Id and no session.
			IActivityTransactionService service = this.CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.TimeBilling.IActivityTransactionService>(CompanyFile);
			
			if (service.IsActivityReferenced(itemToDelete.Id))
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Others

		public IActivity GetActivityByIdentifier(IDataSession ds, string identifier)
		{
			// The session is cast to IUnitOfWork for the repository call.
			return ((IActivityRepository)this.Repository).GetActivityByIdentifier((IUnitOfWork)ds, identifier);
		}

		public bool IsAccountReferenced(IDataSession ds, int accountId)
		{
			return ((IActivityRepository)this.Repository).IsAccountReferenced(ds, accountId);
		}

		public bool IsTaxCodeReferenced(IDataSession ds, int taxCodeId)
		{
			return ((IActivityRepository)this.Repository).IsTaxCodeReferenced(ds, taxCodeId);
		}

		/// <summary>
		/// With source Customer the customerId card is used, and with source Employee the
		/// employeeId card. With source Activity the activity's own Rate is used, and any other
		/// source gives 0. For example, source Customer with customerId null returns 0 without
		/// loading a card. An Activity source with no Rate also returns 0.
		/// </summary>
		public decimal GetDefaultRate(IDataSession ds, int activityId, int? employeeId, int? customerId)
		{
			decimal rate = 0;
			IActivity activity = this.CompanyFile.RepositoryFactory.GetRepository<Services.API.TimeBilling.ISAPIActivity>()
						.GetItemById((IUnitOfWork)ds, activityId);

			ActivityRateSource rateSource = activity.ActivityRateType;
			// This starting value of 0 is always replaced before use, since it is only read inside
			// the Customer/Employee branch after being reassigned.
			int? rateCardId = 0;

			if ((rateSource == VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityRateSource.Customer) ||
				(rateSource == VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityRateSource.Employee))
			{
				rateCardId = (rateSource == VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityRateSource.Customer) ? customerId : employeeId;

				// The card lookup is skipped when no id was passed or when IsNew reports true for
				// the id, which leaves the rate at 0.
				if (rateCardId.HasValue && !rateCardId.IsNew())
				{
					rate = this.GetRateByCardId(ds, rateCardId.Value);
				}
			}
			else if (rateSource == VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityRateSource.Activity)
			{
				if (activity.Rate.HasValue)
				{
					rate = activity.Rate.Value;
				}
			}

			return rate;
		}

		#endregion

		#region Private Properties

		private ITimeBillingTaskRegistersRepository TimeBillingTaskRegistersRepository
		{
			// Resolves the task registers repository from the factory on each access and casts it
			// to the repository interface.
			get { return (ITimeBillingTaskRegistersRepository)this.CompanyFile.RepositoryFactory.GetRepository<VALNEVIK.Huxley.API.Entities.TimeBilling.ITimeBillingTaskRegisters>(); }
		}

		#endregion

		public override IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			// Rule lookup for type t goes through the validation service's interface rules instead
			// of a rule set held by this service.
			return ((VALNEVIK.Huxley.API.Services.Validation.IValidationService)((VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService)CompanyFile.Application
											.CreateService <VALNEVIK.Huxley.API.Services.Validation.IValidationService>(CompanyFile)))
									.GetInterfaceValidationRules(t);
		}
	}
}
