/*
 * Business rule that stops a pay-refund line from paying more than the sale it points to, loading
 * the sale through an ISaleEventService created for the company file.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class PayRefundForSaleEventLineValidation
	{
		public static bool ValidationAmountCantBeGreaterThanSaleAmount(object businessObject, BusinessRuleArgs args)
		{
			var cf = (ISAPICompanyFile)args.CompanyFile;
			var lineEvent = (IPayRefundForSaleEventLine)businessObject;
			// Lines without a sale id pass, as do lines whose sale is not found. An amount equal
			// to the sale amount also passes; only a strictly larger one fails.
			if (lineEvent.SaleEventId.HasValue)
			{
				var saleEvent = cf.Application.CreateService<ISaleEventService>(cf).GetItemById(lineEvent.SaleEventId.Value);
				if (saleEvent != null && lineEvent.Amount.Value > saleEvent.Amount.Value)
				{
					args.Result.Code = ValidationCodes.PayRefundForSaleAmountCannotBeGreaterThanSaleAmount;
					return false; 
				}
			}
			return true;
		}
	}
}
