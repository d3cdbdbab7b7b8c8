/*
 * Static business-rule checks for sale event templates: each takes the template as an untyped
 * object, returns false and sets args.Result.Code on failure. The card rule loads the template's
 * card through the card service and accepts only customers not on hold, or employees. Another rule
 * allows at most one freight line. The layout rule sorts financial lines into layout groups using
 * user and company preferences, and rejects a template whose lines span more than one group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Helpers;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer.Core;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using API = Huxley.API;

	/// <summary>Provides validation for Sale event templates</summary>
	public static class SaleEventTemplateValidation
	{
		public static bool ValidateCard(object businessObject, BusinessRuleArgs args)
		{
			// Customer is optional
			var saleEventTemplate = (ISaleEventTemplate)businessObject;

			if (!saleEventTemplate.CardId.HasValue)
			{
				// No customer defined so do not validate
				return true;
			}
			else
			{
				// Both a missing card id and an id that resolves to no card pass; only a card that
				// is found is checked further.
				var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, saleEventTemplate.CardId.Value);

				if (card != null)
				{
					// Customer must not be on hold
					if (card.Type == CardType.Customer)
					{
						if (((ICustomer)card).SellingDetails.IsOnHold)
						{
							args.Result.Code = ValidationCodes.CustomerOnHoldChargingTransactions;
							return false;
						}
						else
						{
							return true;
						}
					}
					else if (card.Type == CardType.Employee)
                    {
						return true;
					}
					else
					{
						// Any card type other than customer or employee fails with the
						// customer-not-selected code.
						args.Result.Code = ValidationCodes.CustomerNotSelectedSaleEvent;
						return false;
					}
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Not more than 1 Freight line
		/// </summary>
		public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
		{
			var freightLines = ((ISaleEventTemplate)businessObject).Lines.OfType<ISaleEventFreightLineTemplate>();

			// Zero or one freight-line template passes; a second one fails.
			if (freightLines != null && freightLines.Count() > 1)
			{
				args.Result.Code = ValidationCodes.CannotAddMoreThanOneFreightLine;
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 6.3 - Cannot have professional, misc, and time sharing layout in the same sale event.
		/// </summary>
		public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
		{
			// Lines are chosen by an exact, case-sensitive match on the interface name through
			// reflection, then cast to the concrete base class; Distinct uses the type-based
			// comparer below.
			var linesGroupedByLayout = ((ISaleEventTemplate)businessObject).Lines.Where(t => t.GetType().GetInterface("ISaleEventFinancialLineTemplate", false) != null)
																				  .Cast<SaleEventFinancialLineTemplate>().Distinct(new SaleEventFinancialLineTemplateComparer()).ToList();

			bool hasTimeSharingLines = linesGroupedByLayout.OfType<SaleEventTimeBillingLineTemplate>().Any();
			bool hasMiscChargeLines = linesGroupedByLayout.OfType<SaleEventMiscellaneousLineTemplate>().Any();
			bool hasProfessionalLines = linesGroupedByLayout.OfType<SaleEventProfessionalLineTemplate>().Any();
			bool hasLinesLines = linesGroupedByLayout.OfType<SaleEventLineTemplate>().Any();
			bool hasItemLines = linesGroupedByLayout.OfType<SaleEventItemLineTemplate>().Any();
			bool includeTimeBillingItems = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
			bool isHybridLayout = args.Context.Preferences.UseHybridLayout;

			// Each entry flags one layout group, and professional and miscellaneous lines always
			// form their own groups. How the other line kinds are grouped depends on whether the
			// template is new with time billing items excluded, and on the hybrid layout
			// preference.
			var linesPerLayout = new List<bool> { hasProfessionalLines, hasMiscChargeLines };

			if (!includeTimeBillingItems && ((VALNEVIK.Huxley.API.Core.IBusinessObject)businessObject).IsNew)
			{
				linesPerLayout.Add(hasTimeSharingLines);
				if (isHybridLayout)
					linesPerLayout.Add(hasItemLines || hasLinesLines);
				else
				{
					linesPerLayout.Add(hasItemLines);
					linesPerLayout.Add(hasLinesLines);
				}
			}
			else
			{
				if (isHybridLayout)
					linesPerLayout.Add(hasTimeSharingLines || hasItemLines || hasLinesLines);
				else
				{
					linesPerLayout.Add(hasTimeSharingLines || hasItemLines);
					linesPerLayout.Add(hasLinesLines);
				}

			}

			// Example: a new, non-hybrid template with time billing items excluded, holding time
			// billing and item lines, flags two separate groups and fails. An existing template
			// with the same lines puts time billing and item lines in one group and passes.
			if (linesPerLayout.Count(t => t) > 1)
			{
				args.Result.Code = ValidationCodes.MultipleLayoutTypes;
				return false;
			}

			return true;
		}

		/// <summary>
		/// This compares financial line templates by their runtime type
		/// </summary>
		private class SaleEventFinancialLineTemplateComparer : IEqualityComparer<SaleEventFinancialLineTemplate>
		{
			public bool Equals(SaleEventFinancialLineTemplate x, SaleEventFinancialLineTemplate y)
			{
				// Two templates count as equal when their runtime types match, whatever their
				// values.
				return x.GetType().Equals(y.GetType());
			}

			public int GetHashCode(SaleEventFinancialLineTemplate obj)
			{
				return obj.GetHashCode();
			}
		}

	}
}
