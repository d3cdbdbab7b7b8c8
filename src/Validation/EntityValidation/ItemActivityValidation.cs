/*
 * Validation rules for an item activity record: its year index must not run past the current
 * fiscal year, a new record must not repeat an existing item-and-year pair, and its item must
 * exist. Each rule returns true to pass, or sets a code on args.Result and returns false.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;

	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Services.API.Core;

	using Huxley.BusinessLayer.API.Repositories;
	using VALNEVIK.Huxley.BusinessLayer.Core;

	public static class ItemActivityValidation
	{
		/// <summary>
		/// Validates that the year index does not lie beyond the current fiscal year.
		/// </summary>
		/// <param name="businessObject">The item activity.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		public static Boolean YearIndexMaxValue(Object businessObject, BusinessRuleArgs args)
		{
			var itemActivity = (IItemActivity)businessObject;

			// One is subtracted before comparing. With CurrentFiscalYear 3, a YearIndex of 4
			// passes and 5 fails.
			if (itemActivity.YearIndex - 1 > args.Context.AccountingProperties.CurrentFiscalYear)
			{
				args.Result.Code = ValidationCodes.ItemActivityYearIndexCannotBeGreaterThanMaxValue;
				return false;
			}

			return true;
		}

		public static Boolean CheckIfItemDuplicated(Object businessObject, BusinessRuleArgs args)
		{
			IItemActivity itemActivity = (IItemActivity) businessObject;

			// Only new records are checked, so an existing activity being saved again is not
			// reported as a duplicate of itself.
			if (itemActivity.IsNew)
			{
				ISAPICompanyFile companyFile = args.CompanyFile as ISAPICompanyFile;
				IUnitOfWork uow = (IUnitOfWork) args.DataSession;

				var itemActivityRepo = (IItemActivityRepository) companyFile.RepositoryFactory
								.GetRepository<ISAPIItemActivity>();

				if (itemActivityRepo.GetItemActivityByYearIndexAndItemId(uow, itemActivity.ItemId,
					itemActivity.YearIndex) != null)
				{
					args.Result.Code = ValidationCodes.ItemActivityDuplicated;
					return false;
				}
			
			}

			return true;
		}


		public static Boolean ItemIdExist(Object businessObject, BusinessRuleArgs args)
		{
			var itemActivity = (IItemActivity) businessObject;

			// The item is fetched by id through the item service, and a null result means no item
			// has that id.
			if (args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, itemActivity.ItemId) == null)
			{
				args.Result.Code = ValidationCodes.ItemActivityItemDoesntExist;
				return false;
			}
			return true;

		}
	}
}
