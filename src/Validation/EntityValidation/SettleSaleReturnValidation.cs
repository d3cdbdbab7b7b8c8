/*
 * Rules for settling a sale return against a sale. Both look up the sale through a sale event
 * service built from the company file, and they write a code to args.Result when a check fails.
 * One compares the amount on a settlement line with the sale's amount. The other checks that a
 * referenced sale exists.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SettleSaleReturnValidation
    {
        public static bool ValidationAmountCantBeGreaterThanSaleAmount(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile)args.CompanyFile;
            var salesReturnSettleToSalesEvent = (ISettleSaleReturnToSaleEventLine)businessObject;

            var saleEvent =
                companyFile.Application.CreateService<ISaleEventService>(companyFile)
                    .GetItemById(salesReturnSettleToSalesEvent.SaleEventId);

            // When the sale cannot be found, this rule passes, leaving only the amount comparison
            // able to fail it. The test is strictly greater, so a line of 120 against a sale of
            // 100 fails, while 100 against 100 passes.
            if (saleEvent != null
                && salesReturnSettleToSalesEvent.Amount.Value > saleEvent.Amount.Value)
            {
                args.Result.Code = ValidationCodes.SaleReturnSettleAmountGreaterThatSaleAmount;
                return false;
            }

            return true;
        }

        public static bool ValidateSaleEventIdExists(object businessObject, BusinessRuleArgs args)
        {
            var settleSaleReturnEvent = (ISettleSaleReturnEvent)businessObject;
            var companyFile = args.CompanyFile as VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile;
            
            // An event with no sale id is accepted without any lookup.
            if (!settleSaleReturnEvent.SaleEventId.HasValue)
            {
                return true;
            }

            var saleEvent = companyFile.Application.CreateService<ISaleEventService>(companyFile)
                .GetItemById(settleSaleReturnEvent.SaleEventId.Value);

            // The id was present but resolves to nothing, which is the only failing case here.
            if (saleEvent == null)
            {
                args.Result.Code = ValidationCodes.SaleReturnSettleInvalidSaleEventId;
                return false;
            }

            return true;
        }
    }
}
