using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Huxley.Utilities.CrossCutting.Logging.Helpers;
using Huxley.Utilities.Diagnostics.Helpers;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Queries;
using VALNEVIK.Huxley.API.Entities.BusinessRules;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Services;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.Queries.Triggers;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Services.Properties;
using VALNEVIK.Huxley.ValidationFramework.Result;
using VALNEVIK.Huxley.API.Entities.General;
using VALNEVIK.Huxley.API.Services.Globalisation;
using VALNEVIK.Huxley.BusinessLayer.API.Services.Inventory;
using VALNEVIK.Huxley.BusinessLayer.API.Services.Taxation;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.Queries.Parameters;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.Queries.Streams;
using VALNEVIK.Huxley.Interfaces.Private;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Globalisation.Scriptures;
using VALNEVIK.Huxley.Services.API.Repositories.Inventory;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Globalisation.Scriptures;
using VALNEVIK.Huxley.Utilities.CrossCutting.Logging;
using VALNEVIK.Huxley.Utilities.Diagnostics;
using VALNEVIK.Huxley.ValidationFramework.Core.Rule;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service implementation for Sale event.
    /// </summary>
    [EndpointContract(typeof(IIntSaleEventService))]
    [RegisterProfiledType(typeof(ISaleEventService))]
    public partial class SaleEventService
        : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>
            , ISAPISaleEventService
            , ISaleEventServiceLocalTax
            , ITaxBasePriceLocalOnlyService<ISaleEvent>
    {
        #region Private Utility Functions

        #region Sale helpers

        /// <summary>
        /// Check whether payment is made for this sale event
        /// Payment/ Return doesn't necessarily need to be made against the order that converted to this sale
        /// </summary>
        /// <param name="ds">uow</param>
        /// <param name="saleEvent">sale event</param>
        /// <returns>True if has any</returns>
        private bool AnyEventsLinkedToSale(IDataSession ds, ISaleEvent saleEvent)
        {
            // Checks run from cheapest meaning to widest: payments, then allocated returns, then
            // allocated refunds. The first hit returns true, so later repositories are not
            // queried.
            if (ReceivePaymentEventRepository.HasAnyPaymentsForSale((IUnitOfWork)ds, saleEvent.Id))
            {
                return true;
            }

            if (SettleSaleReturnEventRepository.HasAnyReturnsAllocatedForSale((IUnitOfWork)ds, saleEvent.Id))
            {
                return true;
            }

            // The refund repository is fetched from the company file factory and cast to
            // IPayRefundEventRepository. The cast throws if the factory returns another type.
            if (((IPayRefundEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPayRefundEvent>()).HasAnyRefundAllocatedForSale((IUnitOfWork)ds, saleEvent.Id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Move payments against sale
        /// If there are payments and sale payment lines associated with sale order against the same sale order as this sale
        /// The lines will automatically go against the sale invoice
        /// We have to deduct that value as payment information for the sale
        /// We however don't need to do the same for the payment lines as the sale corresponding to the lines will be raised
        /// and calculate the lines appropriately 
        /// </summary>
        /// <param name="saleEvent">sale event</param>
        /// <param name="ds">uow</param>
        public void MovePaymentsAgainstSale(ISaleEvent saleEvent, IDataSession ds)
        {
            var sale = (ISAPISaleEvent)saleEvent;

            //Only applicable for sale generated over sale order
            if (!sale.SourceSaleOrderId.HasValue)
            {
                return;
            }

            // Both lists are materialised once, because they are walked several times below and
            // re-querying could return different rows.
            var paymentsForSaleOrder = ReceivePaymentEventRepository.GetPaymentsForOrder((IUnitOfWork)ds, sale.SourceSaleOrderId.Value).ToList();

            var returnsAllocatedForSale = SettleSaleReturnEventRepository.GetReturnsAllocatedForSaleOrder((IUnitOfWork)ds, sale.SourceSaleOrderId.Value).ToList();

            //If 1 event hails from diff currency to event currency
            //Use the converted amount of ref payment events before calculating the amt to move b/w Inv & Cust
            var paymentsAgainstSaleOrder = (from pb in paymentsForSaleOrder
                                            select new { pb, r = pb.CurrencyExchangeRate.GetValueOrDefault(1) }
                                            into a
                                            from l in a.pb.Lines.OfType<IReceivePaymentToSaleOrderLine>()
                                            where l.SaleOrderId == saleEvent.SourceSaleOrderId
                                            select new Tuple<IReceivePaymentToSaleOrderLine, decimal>(l, a.r)).ToList();

            var returnsAllocatedAgainstSaleOrder = (from pb in returnsAllocatedForSale
                                                    select new { pb, r = pb.CurrencyExchangeRate.GetValueOrDefault(1) }
                                                    into a
                                                    from l in a.pb.Lines.OfType<ISettleSaleReturnToSaleOrderLine>()
                                                    where l.SaleOrderId == saleEvent.SourceSaleOrderId
                                                    select new Tuple<ISettleSaleReturnToSaleOrderLine, decimal>(l, a.r)).ToList();

            // For a foreign-currency sale this sums AmountForeign, treating a missing value as 0.
            // Otherwise it sums Amount, and Amount.Value throws if any matched line has no Amount.
            var amtPaidAgainstSO = paymentsAgainstSaleOrder.Sum(l => saleEvent.ForeignCurrencyId.HasValue ? l.Item1.AmountForeign.GetValueOrDefault() : l.Item1.Amount.Value)
                                   + returnsAllocatedAgainstSaleOrder.Sum(l => saleEvent.ForeignCurrencyId.HasValue ? l.Item1.AmountForeign.GetValueOrDefault() : l.Item1.Amount.Value);

            // Only lines with GainLossAmount set are re-rated: AmountForeign is converted from the
            // payment's own rate (Item2) to the sale's rate, with a missing rate taken as 1.
            // Home-currency sales get 0 here.
            var amtPaidAgainstSOForeign = saleEvent.ForeignCurrencyId.HasValue
                                              ? paymentsAgainstSaleOrder.Where(l => l.Item1.GainLossAmount.HasValue).Sum(l => ConvertAmount(l.Item1.AmountForeign.GetValueOrDefault(), l.Item2, saleEvent.CurrencyExchangeRate.GetValueOrDefault(1)))
                                                + returnsAllocatedAgainstSaleOrder.Where(l => l.Item1.GainLossAmount.HasValue).Sum(l => ConvertAmount(l.Item1.AmountForeign.GetValueOrDefault(), l.Item2, saleEvent.CurrencyExchangeRate.GetValueOrDefault(1)))
                                              : 0;

            // Always summed from Amount, in both home-currency and foreign-currency sales, and
            // passed to the insert as the second amount.
            var amtPaidAgainstSoForeignForeign = paymentsAgainstSaleOrder.Sum(l => l.Item1.Amount.Value)
                                                 + returnsAllocatedAgainstSaleOrder.Sum(l => l.Item1.Amount.Value);

            // Returns whose sale event counts as a discount event are collected separately, so
            // their amounts reach the insert as the storno values as well as being part of the
            // totals above.
            var stornoLines = (from b in returnsAllocatedForSale
                               where SaleEventRepository.IsDiscountEvent((IUnitOfWork)ds, b.SaleEventId.GetValueOrDefault())
                               from a in b.Lines
                               select a).OfType<ISettleSaleReturnToSaleOrderLine>()
                                        .Where(l => l.SaleOrderId == saleEvent.SourceSaleOrderId)
                                        .ToList();

            // The foreign storno total is null rather than 0 for a home-currency sale.
            // IsForeignSale is tested here while the other totals test ForeignCurrencyId.
            var amtPaidAgainstSoStornoForeign = saleEvent.IsForeignSale ? stornoLines.Sum(a => a.AmountForeign.GetValueOrDefault()) : null as decimal?;
            var amtPaidAgainstSoStorno = stornoLines.Sum(a => a.Amount.Value);

            // This outer guard is implied by the non-zero check below. Empty lists always sum to
            // zero.
            if (paymentsForSaleOrder.Any() ||
                returnsAllocatedForSale.Any())
            {
                // Payments and returns that net to zero against the order leave nothing to move,
                // so no payment event is inserted.
                if (amtPaidAgainstSO != 0)
                {
                    InsertReceivePaymentMovingPaymentFromOrderToSale(sale, amtPaidAgainstSO, amtPaidAgainstSoForeignForeign, amtPaidAgainstSoStorno, amtPaidAgainstSoStornoForeign, amtPaidAgainstSOForeign);
                }
            }
        }

        #endregion


        #endregion
    }
}
