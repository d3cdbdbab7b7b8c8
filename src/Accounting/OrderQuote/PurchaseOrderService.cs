/*
 * Builds, prices and stores purchase orders for one company file. It hands out blank lines, turns
 * purchase quotes, sale quotes, sale orders or a set of stock items into unsaved orders, and
 * applies tax to single lines. The insert, update and delete hooks override the base order
 * service. Saving an order can log a contact note, delete its source quote and reschedule template
 * schedules. Deleting one can instead post a reversing order and receive item when transactions
 * are not changeable. Line tax is worked out from a list of every financial line and can then be
 * recomputed on each later line; repositories are fetched anew on every use, and only the
 * preferences service is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.PurchaseOrder;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Compliance;
using VALNEVIK.Huxley.Services.Accounting.Core;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.OrderQuote
{
	/// <summary>
	/// Extends OrderVoucherService with the purchase order, line base and SAPI order types and also
	/// implements the internal and local-tax service interfaces, so several public methods below
	/// exist as members of those interfaces.
	/// </summary>
	[RegisterProfiledType(typeof(IPurchaseOrderService))]
	[EndpointContract(typeof(IIntPurchaseOrderService))]
	public class PurchaseOrderService : OrderVoucherService<IPurchaseOrder, IPurchaseOrderLineBase, ISAPIPurchaseOrder>,
		ISAPIPurchaseOrderService, IIntPurchaseOrderService, IPurchaseOrderServiceLocalTax
	{
		/// <summary>
		/// Holds the preferences service once the CompanyPreferencesService property has been read;
		/// it stays null before that first read.
		/// </summary>
		private ICompanyPreferencesService _companyPreferencesService;

		/// <summary>
		/// Only the company file is passed on; every other service and repository is resolved on
		/// demand through CompanyFile.
		/// </summary>
		public PurchaseOrderService (ICompanyFile cf) : base(cf) { }
		
		/// <summary>
		/// Gets the new line.
		/// </summary>
		/// <returns></returns>
		public IPurchaseOrderLine GetNewLine()        
		{
			// Each GetNew*Line method calls Authorize first and then returns an unsaved line of
			// the matching kind from the repository; none of them adds the line to an order.
			Authorize();

			return PurchaseOrderRepository.GetNewLine();
		}

		public IPurchaseOrderItemLine GetNewItemLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewItemLine();
		}

		public IPurchaseOrderFinancialLine GetNewFinancialLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewFinancialLine();
		}

		public IPurchaseOrderFreightLine GetNewFreightLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewFreightLine();
		}

		public IPurchaseOrderMiscellaneousLine GetNewMiscellaneousLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewMiscellaneousLine();
		}

		public IPurchaseOrderProfessionalLine GetNewProfessionalLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewProfessionalLine();
		}

		public IPurchaseOrderSubTotalLine GetNewSubTotalLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewSubTotalLine();
		}

		public IPurchaseOrderHeaderLine GetNewHeaderLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewHeaderLine();
		}

		public IPurchaseOrderAdjustmentLine GetNewAdjustmentLine()
		{
			Authorize();

			return PurchaseOrderRepository.GetNewAdjustmentLine();
		}

		/// <summary>
		/// Gets the next event id.
		/// </summary>
		/// <returns></returns>
		public string GetNextEventId()
		{
			// Reads from the PurchaseInvoice identifier sequence; GetNextMiscEventId below reads
			// from MiscPurchase instead, so the two numbering streams stay separate.
			return GetSequenceNumber(IdentifierSequenceEventType.PurchaseInvoice);
		}

		/// <summary>
		/// Gets the next misc event id.
		/// </summary>
		/// <returns></returns>
		public string GetNextMiscEventId()
		{
			return GetSequenceNumber(IdentifierSequenceEventType.MiscPurchase);
		}

		/// <summary>
		/// This function is called inside OnAfterItemDelete()
		/// It will go through  and reset the next expected number
		/// in the IdentifierSequence.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="itemThatWasDeleted"></param>
		protected override void OnAfterItemDelete(IDataSession ds, IPurchaseOrder itemThatWasDeleted)
		{
			// The base delete handling runs first. Then the sequence matching the deleted order's
			// type is handed the deleted EventId through SetSequenceValueIfEqualsLastNumber, in
			// the same data session as the delete.
			base.OnAfterItemDelete(ds, itemThatWasDeleted);
			IdentifierSequenceEventType ident = itemThatWasDeleted.GetIdentifierSequenceEventType();

			//The IdentifierSequenceEventType.PurchaseInvoice is actually not handled by the DELETE SP.
			//This is the reason why we should call the IdentifierSequence to reset the next expected number
			CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).SetSequenceValueIfEqualsLastNumber(ds, ident, itemThatWasDeleted.EventId);
		}

		/// <summary>
		/// Returns a new ISAPIPurchaseOrder from the supplied template. This is instead of using the copy constructor
		/// because this way it is clear what the developer intended for the new object and prevents potential
		/// issues with "hidden" fields in the template.
		/// </summary>
		/// <param name="template">The ISAPIPurchaseOrderTemplate from which to copy data</param>
		/// <returns>A new ISAPIPurchaseOrder with selected fields containing template data</returns>
		public IPurchaseOrder CreateEventFromTemplate(ISAPIPurchaseOrderTemplate template)
		{
			// The repository copies the chosen template fields into a new order; nothing is saved
			// here.
			return PurchaseOrderRepository.GetNewItem(template);
		}

		/// <summary>
		/// Returns a new ISAPIPurchaseOrderTemplate from the supplied event. This is instead of using the copy
		/// constructor because this way it is clear what the developer intended for the new object and prevents
		/// potential issues with "hidden" fields in the event.
		/// </summary>
		/// <param name="actualEvent">The ISAPIPurchaseOrder from which to copy data</param>
		/// <returns>A new ISAPIPurchaseOrderTemplate with selected fields containing event data</returns>
		public IPurchaseOrderTemplate CreateTemplateFromEvent(IPurchaseOrder actualEvent)
		{
			// The cast requires an ISAPIPurchaseOrder implementation; any other IPurchaseOrder
			// throws InvalidCastException.
			return PurchaseOrderTemplateRepository.GetNewItem((ISAPIPurchaseOrder) actualEvent);
		}

		/// <summary>
		/// Converts a purchase quote into a new unsaved order. It fills in missing receive
		/// locations on inventoried item lines and takes the quote's number only when LinkQuoteToPO
		/// is on. It links back to the quote if the quote is saved, and copies the supplier's
		/// taxable-payments setting when that preference is enabled.
		/// </summary>
		public IPurchaseOrder GetPurchaseOrder(IPurchaseQuote source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// A null result from the repository skips both blocks below and is returned as null.
			ISAPIPurchaseOrder po = PurchaseOrderRepository.GetNewItem((ISAPIPurchaseQuote) source);

			if (po != null && po.Lines != null)
			{
				// The summary session is used only for the location and item lookups and is
				// disposed before the preferences are read.
				using (var uow = CompanyFile.GetSummaryDataSession(true))
				{
					// Read once before the loop so every line that needs it gets the same default
					// location.
					var defaultLocationId = LocationRepository.GetDefaultLocation(uow).Id;
					// More than one location counts as multi-location. With exactly one location,
					// each inventoried line gets the default location; otherwise it gets the
					// item's own default receive location, which may itself be null.
					bool isMultiLocation = CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>().ItemCount(uow) > 1;

					foreach (var itemLine in po.Lines.OfType<IPurchaseOrderItemLine>())
					{
						if (itemLine.ItemId != null)
						{
							ISAPIItem item = ItemRepository.GetItemById(uow, itemLine.ItemId.Value);
							if (item != null && item.IsInventoried)
							{
								//get the default receiving location when multi location is disabled or the default receiving location when multi location is enabled.
								if (itemLine.LocationId == null)
								{
									// For example, with one location configured, an inventoried
									// item line without a location gets the default location's Id.
									// With three locations it gets
									// item.InventoriedItem.DefaultReceiveLocationId. Lines that
									// already carry a location, and lines for non-inventoried
									// items, are left as they are.
									itemLine.LocationId = !isMultiLocation ? defaultLocationId : item.InventoriedItem.DefaultReceiveLocationId;
								}
							}
						}
					}
				}
			}

			if (po != null)
			{
				// Preferences are read once here and reused for the number, quote-link and
				// taxable-payments decisions below.
				IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences) CompanyPreferencesService.GetPreferences();

				// With LinkQuoteToPO off, EventId is cleared rather than copied, so the order does
				// not share the quote's number.
				po.EventId = companyPreferences.LinkQuoteToPO ? source.EventId : null;

				//PO to Quote only
				if (!source.IsNew)
				{
					// A new quote has no stored Id, so the link is only recorded for saved quotes.
					// OnInsertItem later reads OriginatingQuoteId to decide whether to delete the
					// quote.
					po.OriginatingQuoteId = source.Id;
				}

				// Only a true preference triggers the card lookup. Otherwise, or when the order
				// has no card, TaxablePaymentsReporting keeps whatever the repository set.
				if (companyPreferences.TaxablePaymentsReporting==true)
				{
					if (po.CardId.HasValue)
					{
						var cardService = Application.CreateService<ISAPICardService>(CompanyFile);
						po.TaxablePaymentsReporting = cardService.IsTaxablePaymentsReporting(po.CardId.Value);
					}
				}
			}

			return po;
		}

		public IPurchaseOrder GetPurchaseOrder(IEnumerable<int> itemIds)
		{
			// Null or empty input throws ArgumentNullException. The ids are copied to a list once
			// so the Contains checks in the filter below do not enumerate the caller's sequence
			// again.
			var itemIdsList = itemIds?.ToListWithCheck();
			if (itemIdsList == null || !itemIdsList.Any())
			{
				throw new ArgumentNullException(nameof(itemIds));
			}

			// Items on the stock-alert list are preferred. If any selected item is on it, only
			// those alert items are used; if none are, every selected item is fetched by Id.
			using (var uow = CompanyFile.GetNewUnitOfWork(true))
			{
				var itemService = (ISAPIItemService)Application.CreateService<IItemService>(CompanyFile);

				//prefer items with low stock levels
				var items = itemService.GetStockAlert(uow).Where(i => itemIdsList.Contains(i.Id)).ToListWithCheck();
				//if none, add all the items to build a purchase order with all the selected items
				if (!items.Any())
					items = itemService.GetMultipleItemsById(uow, itemIds).ToListWithCheck();

				// Both services are created once per call and shared by every line built below.
				ISAPITaxCodeService localTaxCodeService = (ISAPITaxCodeService)Application.CreateService<ITaxCodeService>(CompanyFile);
				ISAPILocationService locationService = Application.CreateService<ISAPILocationService>(CompanyFile);

                // The first item decides the supplier. The repository builds the order from it,
                // and only items whose purchasing supplier equals that CardId become lines. For
                // example, items A and B from supplier 7 and C from supplier 9, with A first, give
                // an order for supplier 7 with lines for A and B only.
                var purchaseOrder = PurchaseOrderRepository.GetNewItem((ISAPIItem)items.First());
				// Only UseInventoryPrice is read from these preferences, to choose between
				// standard cost and last purchased price.
				IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

				//Add items for first purchase supplier only
				if (purchaseOrder.CardId != null)
				{
					// Amounts on this path are tax-exclusive costs, so the on-screen tax-inclusive
					// flag is set false; the sales-based path sets it true.
					SetTaxInclusiveOnScreen(purchaseOrder, false);

					foreach (IItem item in items.Where(item => item.PurchasedItem != null && item.PurchasedItem.SupplierId == purchaseOrder.CardId))
					{
						IPurchaseOrderItemLine vil = PurchaseOrderRepository.GetNewItemLine();
						vil.AccountId = item.AssetAccountId;
						vil.ItemId = item.Id;
						vil.Description = item.UseItemDescriptionOnSalesPurchases ? item.ItemDescription : item.ItemName;

						// The reorder quantity comes from the alert level, on-hand, on-order and
						// committed quantities, buying and selling unit sizes and the default
						// reorder quantity. A missing alert level counts as 0; missing unit sizes
						// and default reorder quantity count as 1. Each of the three quantity
						// helpers opens its own unit of work for every item.
						decimal orderQuantity = StockReorderHelper.GetReorderQuantity(
							(decimal)item.PurchasedItem.RestockingAlertLevel.GetValueOrDefault(),
							GetOnHandQuantity(item.Id),
							GetOnOrderQuantity(item.Id),
							(decimal)item.PurchasedItem.NumberItemsPerBuyingUnit.GetValueOrDefault(1),
							GetCommittedQuantity(item.Id),
							(decimal)(item.SoldItem != null ? item.SoldItem.NumberItemsPerSellingUnit.GetValueOrDefault(1) : 1),
							(decimal)item.PurchasedItem.DefaultReorderQuantity.GetValueOrDefault(1));

						vil.UnitCount = orderQuantity;
						// The line must be in Lines before tax is set, because SetTax finds it by
						// its index in the list.
						purchaseOrder.Lines.Add(vil);

						//Amount
						//to bring to 2 dec for debts, australian standard
						vil.Amount.Value = Decimal.Round((companyPreferences.UseInventoryPrice ? item.PurchasedItem.StandardCost : item.PurchasedItem.LastPurchasedPrice) * vil.UnitCount, 2);
						int lineindex = purchaseOrder.Lines.IndexOf(vil);

						// A missing buy tax code is looked up as Id 0.
						if (vil is IFinanceLine)
						{
							ITaxCode taxCode = localTaxCodeService.GetItemById(uow, item.PurchasedItem.BuyTaxCodeId ?? 0);
							// New Zealand companies use the tax-exclusive SetTax, which keeps
							// Amount as the ex-tax value. Elsewhere Amount is passed as the
							// tax-inclusive total, and SetTax may rewrite Amount to the part left
							// after tax.
							if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.NewZealand)
							{
								SetTax(purchaseOrder, lineindex, taxCode);
							}
							else
							{
								SetTax(purchaseOrder, lineindex, taxCode, vil.Amount.Value);
							}
						}

						//UnitAmount
						if(vil.UnitCount != 0)
							vil.UnitAmount.Value = vil.Amount.Value / vil.UnitCount;

						//Add the location for inventoried items							
						if (item.IsInventoried)
						{
							// An inventoried item without a default receive location falls back to
							// the default location. Unlike the quote and sales paths, the location
							// count is not checked here.
							vil.LocationId = item.InventoriedItem.DefaultReceiveLocationId ?? locationService.GetDefaultLocation(uow).Id;
						}
					}
				}

                return purchaseOrder;
            }
		}

		/// <summary>
		/// Adds up Quantity over the item's InventoryPool rows that are not closed, in a separate
		/// unit of work.
		/// </summary>
		private decimal GetOnHandQuantity(int itemId)
		{
			using (var uow = CompanyFile.GetNewUnitOfWork(true))
			{
				var inventoryPools = uow.GetTable<InventoryPool>().Where(
					transaction => transaction.ItemId == itemId && 
					transaction.IsClosed == false)
					.Select(transaction => transaction.Quantity);

				decimal onHandQuantity = 0;
				// The Any check makes the result 0 when the item has no open pool rows.
				if (inventoryPools.Any())
				{
					onHandQuantity = (decimal)inventoryPools.Sum();
				}
				return onHandQuantity;
			}
		}

		/// <summary>
		/// Sums, over open purchase orders, each of the item's order-line unit counts less the
		/// count on the first linked receive-item line. For example, an open line for 10 units
		/// whose first receive line shows 4 adds 6. A line with no receive line adds the full 10,
		/// and a null unit count counts as 0.
		/// </summary>
		private decimal GetOnOrderQuantity(int itemId)
		{
			using (var uow = CompanyFile.GetNewUnitOfWork(true))
			{
				// If no Item row matches, purchaseOrderLines is null and the method returns 0.
				Item item = uow.GetTable<Item>().FirstOrDefault(l => l.RecordID == itemId);
				ICollection<PurchaseOrderItemLine> purchaseOrderLines = item?.PurchaseOrderItemLine;
				// Only orders with status Open take part; the query is run again by each ToList
				// call below.
				IQueryable<PurchaseOrder> purchases = uow.GetTable<PurchaseOrder>().Where(p => p.Status == (int) PurchaseOrderStatus.Open);

				if (purchaseOrderLines != null && purchaseOrderLines.ToList().Any() && purchases.ToList().Any())
				{
					// GroupJoin pairs every open order with the item's lines whose
					// ParentPurchaseOrderId matches it. Lines on orders with other statuses
					// therefore drop out, and open orders without matching lines give empty groups
					// that add nothing.
					var list = purchases.ToList().GroupJoin(purchaseOrderLines, purchaseOrder => purchaseOrder.RecordID, line => line.ParentPurchaseOrderId, (po, filteredLines) => new {filteredLines}).ToList();
					if (list.Any())
					{
						decimal count = 0m;
						list.ForEach(l => count += l.filteredLines.Where(p =>  p.ItemId == itemId).Sum(p => p.ReceiveItemEventLine.Any() ? 
                            (p.UnitCount ?? 0) - p.ReceiveItemEventLine.First().UnitCount.GetValueOrDefault(0) :
                            (p.UnitCount ?? 0)));
						return count;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the total unit count on the item's sale-order lines whose sale order is open.
		/// Items with no sale-order lines, or no matching row, return 0.
		/// </summary>
		private decimal GetCommittedQuantity(int itemId)
		{
			using (var uow = CompanyFile.GetNewUnitOfWork(true))
			{
				// ThenInclude loads each line's SaleOrder with the item, so the status filter
				// below can read it from the loaded objects.
				var item = uow.GetTable<Item>().Include(i => i.SaleOrderItemLine).ThenInclude(soil=>soil.SaleOrder)
					.Where(i => i.RecordID == itemId && i.SaleOrderItemLine.Any()).FirstOrDefault();

				if (item != null)
				{
					return item.SaleOrderItemLine.Where(p => p.SaleOrder.Status == (int)SaleOrderStatus.Open).Sum(p => p.UnitCount);
				}

				return 0;
			}
		}

		/// <summary>
		///   Create a new PurchaseOrder instance based upon the supplied ISaleQuote and populate its derived fields.
		/// </summary>
		/// <param name = "source">The source sales quote instance</param>
		/// <returns>newly created interface based upon the supplied ISaleQuote</returns>
		public IPurchaseOrder GetPurchaseOrder(ISaleQuote source)
		{
			// Builds the order from the sales quote through the repository and then reprices it
			// with the sales-to-purchase rules.
			if (source == null)
				throw new ArgumentNullException("source");

			IPurchaseOrder po = PurchaseOrderRepository.GetNewItem((ISAPISaleQuote) source);

			// Shared by the sale quote and sale order paths, so both produce orders priced and
			// supplied the same way.
			SetPurchaseOrderCreatedFromSales(po);

			return po;
		}

		public IPurchaseOrder GetPurchaseOrder(ISaleOrder source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			IPurchaseOrder po = PurchaseOrderRepository.GetNewItem((ISAPISaleOrder) source);

			SetPurchaseOrderCreatedFromSales(po);

			return po;
		}

		/// <summary>
		/// Collects the ItemId of every item line that has one and loads those items with details
		/// in a single repository call.
		/// </summary>
		private IEnumerable<ISAPIItem> GetCorrespondingItems(IUnitOfWork uow, IPurchaseOrder purchaseOrder)
		{
			List<int> itemIdList = purchaseOrder.Lines.OfType<IPurchaseOrderItemLine>().Where(i => i.ItemId != null).Select(i => i.ItemId.Value).ToList();

			return ItemRepository.GetMultipleItemsWithDetailsByIds(uow, itemIdList);
		}

		/// <summary>
		/// Turns lines copied from a sale into purchase lines. It drops item lines whose item
		/// cannot be purchased and reprices the rest at cost with the item's buy tax code. It
		/// zeroes every other financial line, and when all priced item lines name the same supplier
		/// it assigns that supplier and its volume discount.
		/// </summary>
		private void SetPurchaseOrderCreatedFromSales(IPurchaseOrder purchaseOrder)
		{
			ISAPITaxCodeService localTaxCodeService = (ISAPITaxCodeService)Application.CreateService<ITaxCodeService>(CompanyFile);
			IDefaultAccountSettingsService defaultAccountSettingsService = Application.CreateService<IDefaultAccountSettingsService>(CompanyFile);
			// A null preferences service counts as UseInventoryPrice off, so last purchased price
			// is used.
			bool useInventoryPrice = CompanyPreferencesService != null && ((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).UseInventoryPrice;

			// supplierId keeps the first supplier seen. isValidSupplier turns false when a priced
			// item has no supplier or a different one, and nothing sets it back to true.
			int? supplierId = null;
			var isValidSupplier = true;
			using (var uow = CompanyFile.GetSummaryDataSession(true))
			{
				// If the order or its Lines is null, nothing is priced and supplierId stays null,
				// so no card is assigned.
				if (purchaseOrder?.Lines != null)
				{
					// Amounts taken from a sale are treated as tax-inclusive on screen.
					SetTaxInclusiveOnScreen(purchaseOrder,true);
					var itemsList = GetCorrespondingItems(uow, purchaseOrder).ToList();
					// Lines are removed before pricing, so the line indexes that SetTaxLocally
					// uses point into the final line list.
					RemoveItemLineIfItemIsNotForPurchase(uow,purchaseOrder,itemsList);

					// All tax codes are preloaded into a dictionary keyed by Id; SetItemLine
					// fetches any code missing from it and adds it there.
					Dictionary<int, ITaxCode> taxMetadata = localTaxCodeService.GetAllItems().ToDictionary(i => i.Id, i => i);
					var isMultiLocation = CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>().ItemCount(uow) > 1;

					foreach (var financialLine in purchaseOrder.Lines.OfType<IPurchaseOrderFinancialLine>())
					{
						var itemLine = financialLine as IPurchaseOrderItemLine;

						if (itemLine != null)
						{
							int? suppId;
							// The single & always calls SetItemLine, so later lines are still
							// priced after isValidSupplier turns false; only the supplier
							// bookkeeping is skipped.
							if (SetItemLine(uow, purchaseOrder, itemLine, useInventoryPrice, localTaxCodeService, out suppId, taxMetadata, itemsList, isMultiLocation) & isValidSupplier)
							{
								// For example, priced lines for suppliers 5, 5 and 8 leave
								// supplierId 5 and isValidSupplier false, so no card is assigned.
								// One priced item with no SupplierId blocks the assignment as
								// well.
								if (suppId != null)
								{
									if (supplierId != null)
									{
										isValidSupplier = supplierId.Value == suppId.Value;
									}
									else
									{
										supplierId = suppId;
									}
								}
								else
								{
									isValidSupplier = false;
								}
							}
						}
						else
						{
							// Freight lines take the company's freight expense account, or null
							// when none is configured; other non-item financial lines lose their
							// account.
							if (financialLine is IPurchaseOrderFreightLine)
							{
								IDefaultAccountSetting freightAccountSetting = defaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightExpense);
								financialLine.AccountId = freightAccountSetting?.AccountId;
							}
							else
							{
								financialLine.AccountId = null;
							}

							// Non-item lines carry no amount on the new order. SetTax with a null
							// code then clears their tax transaction, writes the 0 amount back
							// and, as every public SetTax call does, reapportions tax on the lines
							// after them.
							financialLine.Amount.Value = 0;
							financialLine.AmountForeign = null;
							//tax not required
							int lineindex = purchaseOrder.Lines.IndexOf(financialLine);
							SetTax(purchaseOrder, lineindex, null, 0);
						}
					}
				}

				//Validate the following scenarios: 
				// 1. Card does not exist [card was deleted].
				// 2. SupplierId have no value in linked items.
				// 3. SupplierId have different value in linked items.
				// 4. SupplierId not equal to card's CardId.
				if (isValidSupplier && supplierId != null)
				{
					// Reached only when at least one priced item line named a supplier and all
					// priced lines agreed on it.
					SetCardId(uow, supplierId.Value, purchaseOrder, localTaxCodeService);
				}
			}
		}

		/// <summary>
		/// Set item line details such as account id, tax code and amount for non-event screen
		/// </summary>
		/// <param name="uow"></param>
		/// <param name="purchaseOrder"></param>
		/// <param name="itemLine"></param>
		/// <param name="useInventoryPrice"></param>
		/// <param name="taxCodeService"></param>
		/// <param name="supplierId"></param>
		/// <param name="taxMetadata"></param>
		/// <param name="items"></param>
		/// <param name="isMultiLocation"></param>
		/// <returns></returns>
		private bool SetItemLine(IUnitOfWork uow, IPurchaseOrder purchaseOrder, IPurchaseOrderItemLine itemLine, bool useInventoryPrice, ISAPITaxCodeService taxCodeService, out int? supplierId, IDictionary<int, ITaxCode> taxMetadata, IEnumerable<ISAPIItem> items, bool isMultiLocation)
		{
			// Returns true only when the line has an ItemId found in the preloaded items with
			// purchasing details. In that case it sets account, discount, cost amount, tax, unit
			// and tax-inclusive unit amounts and location, and reports the item's supplier, which
			// may be null, through supplierId. Any other line is left unchanged and returns false.
			supplierId = null;
			if (itemLine.ItemId != null)
			{
				var item = items.Where(i => i.Id == itemLine.ItemId.Value).FirstOrDefault();

				if (item != null && item.PurchasedItem != null)
				{
					// Inventoried items post to their inventory account, other items to their buy
					// account.
					itemLine.AccountId = item.IsInventoried ? item.InventoriedAcctId : item.BuyAcctId;
					// Discount is reset to 0 here; a supplier volume discount is applied later by
					// SetCardId if a single supplier is found.
					itemLine.PercentDiscount = 0m;

					// The price per unit comes from the same UseInventoryPrice choice as the
					// stock-item path.
					decimal costPrice = useInventoryPrice ? item.PurchasedItem.StandardCost : item.PurchasedItem.LastPurchasedPrice;

					//to bring to 2 dec for debts, australian standard
					itemLine.Amount.Value = Decimal.Round(costPrice * itemLine.UnitCount, 2);

					ITaxCode taxCode = null;
					// Items without a buy tax code leave taxCode null, which clears the line's tax
					// in SetTaxLocally.
					if (item.PurchasedItem.BuyTaxCodeId != null)
					{
						if (!taxMetadata.TryGetValue(item.PurchasedItem.BuyTaxCodeId.Value, out taxCode))
						{
							taxCode = taxCodeService.GetItemById(uow, item.PurchasedItem.BuyTaxCodeId.Value);
							taxMetadata[item.PurchasedItem.BuyTaxCodeId.Value] = taxCode;
						}
					}
					
					// reapportionTaxes is false because the caller visits the lines in order, so
					// every later line gets its own tax pass anyway.
					int lineindex = purchaseOrder.Lines.IndexOf(itemLine);
					// New Zealand companies treat Amount as tax-exclusive; other regions pass it
					// as the gross, and SetTaxLocally may reduce it to the ex-tax part.
					if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.NewZealand)
					{
						SetTaxLocally(purchaseOrder, lineindex, taxCode, taxMetadata, false);
					}
					else
					{
						SetTaxLocally(purchaseOrder, lineindex, taxCode, itemLine.Amount.Value, taxMetadata, false);
					}

					// Unit amounts are derived only for a positive count; zero or negative counts
					// keep the UnitAmount the line already had.
					if (itemLine.UnitCount > 0)
					{
						itemLine.UnitAmount.Value = itemLine.Amount.Value / itemLine.UnitCount;

						if (purchaseOrder.IsForeignPurchase)
						{
							//The foreign inclusive/unit inclusive amount is the foreign amount plus the foreign tax amount
							decimal amountInclForeign = itemLine.AmountForeign.Value + (itemLine.TaxTransaction?.EffectiveTaxAmountForeign ?? 0m);
							// For example, a foreign amount of 100 with 15 of foreign tax over 4
							// units gives 28.75 per unit. At an exchange rate of 1.25 that is 23
							// in local currency, rounded to 6 places away from zero; a missing
							// rate counts as 1.
							itemLine.UnitAmountInclusiveForeign = amountInclForeign / itemLine.UnitCount;
							// Need to round local amount as well.
							itemLine.UnitAmountInclusive = decimal.Round((itemLine.UnitAmountInclusiveForeign.GetValueOrDefault(0) / purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1)), 6, MidpointRounding.AwayFromZero);
						}
						else
						{
							// For example, an amount of 90 plus 9 of tax over 3 units gives 33 per
							// unit; a line without a tax transaction uses the amount alone.
							itemLine.UnitAmountInclusive = (itemLine.Amount.Value + (itemLine.TaxTransaction?.EffectiveTaxAmount.Value ?? 0)) / itemLine.UnitCount;
						}
					}

					//Add the location for inventoried items							
					if (item.IsInventoried)
					{
						//get the default receiving location when multi location is disabled or the default receiving location when multi location is enabled.
						itemLine.LocationId = !isMultiLocation ? LocationRepository.GetDefaultLocation(uow).Id : item.InventoriedItem.DefaultReceiveLocationId;
					}

					// A null SupplierId still returns true; the caller treats it as an invalid
					// supplier while keeping the line's pricing.
					supplierId = item.PurchasedItem.SupplierId;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Setting tax inclusive checkbox in purchase order screen
		/// </summary>
		/// <param name="purchaseOrder"></param>
		/// <param name="bValue"></param>
		private static void SetTaxInclusiveOnScreen(IPurchaseOrder purchaseOrder, bool bValue)
		{
			// Adds the IsTaxInclusiveOnScreen property or overwrites it when present, so the last
			// call's value wins.
			var itemPropertyValue = new PropertyObject(bValue);
			if (!purchaseOrder.Properties.ContainsKey(EventPropertyKeys.IsTaxInclusiveOnScreen))
			{
				purchaseOrder.Properties.Add(EventPropertyKeys.IsTaxInclusiveOnScreen, itemPropertyValue);
			}
			else
			{
				// Doesn't require SubmitChanges as the UOW lifetime is controlled outside of here.
				purchaseOrder.Properties[EventPropertyKeys.IsTaxInclusiveOnScreen] = itemPropertyValue;
			}
		}

		/// <summary>
		/// Remove item lines from purchase order when item is not for purchase
		/// </summary>
		/// <param name="uow"></param>
		/// <param name="purchaseOrder"></param>
		/// <param name="items"></param>
		private void RemoveItemLineIfItemIsNotForPurchase(IUnitOfWork uow, IPurchaseOrder purchaseOrder, IEnumerable<ISAPIItem> items)
		{
			// A line is kept only if it has an ItemId found in the supplied items with
			// PurchasedItem details, so item lines without an ItemId are removed too. Removal
			// waits until after the loop because removing from Lines while enumerating it would
			// break the enumeration.
			List<IPurchaseOrderItemLine> itemLinesToBeRemoved = new List<IPurchaseOrderItemLine>();

			foreach (IPurchaseOrderItemLine itemLine in purchaseOrder.Lines.OfType<IPurchaseOrderItemLine>())
			{
				if (itemLine.ItemId != null)
				{
					var item = items.FirstOrDefault(i => i.Id == itemLine.ItemId.Value);

					if (item != null && item.PurchasedItem != null)
					{
						continue;
					}
				}

				// Mark lines for which marked for deletion
				itemLinesToBeRemoved.Add(itemLine);
			}

			// Safely remove lines
			itemLinesToBeRemoved.ForEach(l => purchaseOrder.Lines.Remove(l));
		}

		/// <summary>
		/// Assigns the supplier card. When that supplier has a non-zero volume discount, every item
		/// line is repriced from its tax-inclusive unit amount, tax is rerun with the line's
		/// current code, and UnitAmount is worked back from the result.
		/// </summary>
		private void SetCardId(IUnitOfWork uow, int cardId, IPurchaseOrder purchaseOrder, ISAPITaxCodeService taxCodeService)
		{
			purchaseOrder.CardId = cardId;

			var cardSvc = (ISAPICardService)Application.CreateService<ICardService>(CompanyFile);

			ISupplier supplier = (cardSvc?.GetItemById(uow, cardId)) as ISupplier;

			// A missing card, or one that is not a supplier, gives a discount of 0 and leaves the
			// lines as they are.
			decimal discount = (supplier != null) ? (decimal)supplier.BuyingDetails.VolumeDiscountRate : 0;

			if (discount != 0)
			{
				// apply the supplier discount
				foreach (var purchaseLine in purchaseOrder.Lines.OfType<IPurchaseOrderItemLine>())
				{
					// For example, a tax-inclusive unit amount of 11, 10 units and a 10 percent
					// discount give Amount 99.00. If the line's code takes 9 of tax from 99,
					// SetTax leaves Amount 90, and UnitAmount becomes 90 / 10 / 0.9 = 10.
					purchaseLine.PercentDiscount = discount;

					// Bring to 2 dec for debts, australian standard
					purchaseLine.Amount.Value = (Decimal.Round((purchaseLine.UnitAmountInclusive ?? 0) * purchaseLine.UnitCount *
										(1 - (discount / 100)), 2, MidpointRounding.AwayFromZero));

					// The code is re-read from the line's current transaction; a line without one
					// passes null, which clears tax and keeps the discounted amount as Amount.
					ITaxCode taxCode = purchaseLine.TaxTransaction != null ? taxCodeService.GetItemById(uow, purchaseLine.TaxTransaction.TaxCodeId) : null;

					SetTax(purchaseOrder, purchaseOrder.Lines.IndexOf(purchaseLine), taxCode, purchaseLine.Amount.Value);

					// A 100 percent discount would divide by zero in this back-calculation, so
					// such lines and zero-count lines keep their UnitAmount.
					if (discount != 100 && purchaseLine.UnitCount != 0)
					{
						purchaseLine.UnitAmount.Value = purchaseLine.Amount.Value / purchaseLine.UnitCount / (1 - (discount / 100));
					}
				}
			}
		}

		/// <summary>
		/// Remainders are distributed over the financial lines before the base insert. The
		/// follow-up steps then run in the same session: last purchase number, optional contact
		/// log, optional deletion of the originating quote, and template rescheduling.
		/// </summary>
		protected override void OnInsertItem(IDataSession ds, IPurchaseOrder item)
		{
			DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<PurchaseOrderFinancialLine>(), item);
			base.OnInsertItem(ds, item);
			UpdateCompanyLastPurchaseInvoiceNumber(item);
			// A null or true NotInvolveReceiveItem both lead to the contact log; only an explicit
			// false skips it.
			if (!item.NotInvolveReceiveItem.HasValue || item.NotInvolveReceiveItem.Value)
			{
				UpdateCardInformation(ds, item);
			}

			UpdatingOriginatingQuote(ds, (ISAPIPurchaseOrder)item);

			// For orders created from a template, the template is updated from this order, and
			// every schedule using that template is rescheduled with the order's DateOccurred.
			if (item.SourceTemplateId != null)
			{
				var templateService = (ISAPIPurchaseOrderTemplateService)Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile);
				templateService.Save2Template(ds, (ISAPIPurchaseOrder)item);
				var scheduleIds = ((ISAPICreatePurchaseOrderFromTemplateActionService)Application.CreateService<ICreatePurchaseOrderFromTemplateActionService>(CompanyFile)).GetSchedulesByTemplateId(ds, item.SourceTemplateId.Value);
				((ISAPIPeriodicScheduleService)Application.CreateService<IPeriodicScheduleService>(CompanyFile)).Reschedule(ds, scheduleIds,item.DateOccurred);
			}

		}

		protected override void OnUpdateItem(IDataSession ds, IPurchaseOrder item)
		{
			// Same remainder distribution as on insert, done before the base update stores the
			// lines.
			DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<PurchaseOrderFinancialLine>(), item);
			base.OnUpdateItem(ds, item);
		}

		protected override void OnAfterItemUpdated(IDataSession ds, IPurchaseOrder item)
		{
			base.OnAfterItemUpdated(ds, item);

			// Deleted entities in the session are reloaded only when NotInvolveReceiveItem is
			// explicitly false.
			if (item.NotInvolveReceiveItem != null && !item.NotInvolveReceiveItem.Value)
			{
				ds.ReloadDeletedEntities();
			}
		}

		private void UpdateCompanyLastPurchaseInvoiceNumber(IPurchaseOrder item)
		{
			int itemEventId;

			// Only numeric event ids update LastPurchInvoiceNumber; for example "00123" stores
			// 123, while "PO-123" fails to parse and leaves the setting alone.
			if (int.TryParse(item.EventId, out itemEventId))
			{
				var companySettingsService = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);

				var settings = (IIntCompanySettings) companySettingsService.GetSettings();
				settings.LastPurchInvoiceNumber = itemEventId;
				companySettingsService.SetSettings(settings);
			}
		}

		private void UpdatingOriginatingQuote(IDataSession ds, ISAPIPurchaseOrder purchaseOrder)
		{
			// Nothing happens for orders with no originating quote, or when DeletePOQuote is off.
			if (purchaseOrder.OriginatingQuoteId != null)
			{
				var intCompanyPreferences = (IIntCompanyPreferences) CompanyPreferencesService.GetPreferences();

				int purchaseOrderId = purchaseOrder.OriginatingQuoteId.Value;

				// This order's link is cleared first. Then every other purchase order and purchase
				// event pointing at the quote is unlinked, and only after that is the quote itself
				// deleted, so no record is left referring to a removed quote.
				if (intCompanyPreferences.DeletePOQuote)
				{
					purchaseOrder.OriginatingQuoteId = null;
					DeleteReferencesToQuoteOnAllAggregates(ds, purchaseOrderId);
					DeleteSourceQuote(ds, purchaseOrderId);
				}
			}
		}

		/// <summary>
		/// Loads the quote in the same data session and deletes it there, so it shares the caller's
		/// unit of work.
		/// </summary>
		private void DeleteSourceQuote(IDataSession ds, int id)
		{
			var purchaseQuoteService = (ISAPIPurchaseQuoteService)CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile);

			IPurchaseQuote source = purchaseQuoteService.GetItemById(ds, id);
			purchaseQuoteService.DeleteItem(ds, source);
		}

		/// <summary>
		/// Clears the quote link on purchase orders through DeleteQuoteReferences below, then on
		/// purchase events through the purchase event service.
		/// </summary>
		private void DeleteReferencesToQuoteOnAllAggregates(IDataSession ds, int quoteId)
		{
			DeleteQuoteReferences(ds, quoteId);

			((ISAPIPurchaseEventService) CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile)).
					DeleteQuoteReferences(ds, quoteId);
		}

		/// <summary>
		/// Writes a contact log entry on the order's card when AutoLogForPurchases is on and the
		/// order has a card. The entry's date is the order date, and its note gives the event
		/// number and the tax-inclusive total as currency.
		/// </summary>
		private void UpdateCardInformation(IDataSession ds, IPurchaseOrder item)
		{
			if (((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).AutoLogForPurchases)
			{
				if (item.CardId != null)
				{
					var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);

					var log = contactLogService.GetNewItem(ds, (int) item.CardId);
					log.ContactDate = item.DateOccurred;
					// For example, Amount 100 and tax 10 give 110, formatted with the current
					// culture's currency format; the note says Backorder instead of Order when
					// BackOrderedEventId is set.
					decimal amount = item.Amount.Value + item.EffectiveTaxAmount.Value;
					string total = amount.ToString("C");
					string messageFormat = item.BackOrderedEventId != null ? "Backorder No. {0} for {1}" : "Order No. {0} for {1}";
					log.Notes = string.Format(messageFormat, item.EventId, total);

					contactLogService.InsertItem(ds, log, true);
				}
			}
		}

		/// <summary>
		/// Adds PurchaseOrderHasAssociatedPayments to the base results when the order has a
		/// non-zero PaidToDate, a bill payment against it, or a purchase return allocated to it.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IPurchaseOrder itemToDelete)
		{
			var results = new List<IValidationResult>();
			results.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

			// The in-memory PaidToDate check runs first, and the || skips the repository queries
			// when it already holds.
			if (OrderHasPaymentApplied(itemToDelete) || AnyEventsLinkedToPurchase(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.PurchaseOrderHasAssociatedPayments
				});
			}

			return results;
		}

		/// <summary>
		/// Two repository lookups; the returns lookup only runs when no bill payment was found.
		/// </summary>
		private bool AnyEventsLinkedToPurchase(IDataSession ds, IPurchaseOrder purchaseOrder)
		{
			if (((IPayBillEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPayBillEvent>()).GetPaymentsForOrder((IUnitOfWork)ds,purchaseOrder.Id).Any())
			{
				return true;
			}

			if (((ISettlePurchaseReturnEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISettlePurchaseReturnEvent>()).GetReturnsAllocatedForPurchaseOrder((IUnitOfWork)ds, purchaseOrder.Id).Any())
			{
				return true;
			}

			return false;
		}

		private static bool OrderHasPaymentApplied(IPurchaseOrder purchaseOrder)
		{
			// Any non-zero paid amount counts, negative ones included.
			return purchaseOrder.PaidToDate.Value != 0;
		}

		/// <summary>
		///   Delete the source quote id from all purchase orders that link to it
		/// </summary>
		/// <param name="ds"></param>
		/// <param name = "quoteId"></param>
		public void DeleteQuoteReferences(IDataSession ds, int quoteId)
		{
			// The orders are copied to a list before the loop so the updates below do not change
			// the sequence being enumerated.
			foreach (ISAPIPurchaseOrder purchaseOrder in PurchaseOrderRepository.GetOrdersByOriginatingQuoteId((IUnitOfWork)ds, quoteId).ToListWithCheck())
			{
				purchaseOrder.OriginatingQuoteId = null;

				UpdateItem(ds, purchaseOrder, false);
			}
		}

		/// <summary>
		///   Delete the impacted receive item event IDs for all purchase orders that link to quote of those bills
		/// </summary>
		/// <param name="ds"></param>
		/// <param name = "purchaseEventId"></param>
		public void DeleteBillReferences(IDataSession ds, int purchaseEventId)
		{
			// Only the single order returned has BackOrderedEventId cleared; nothing here calls an
			// update or SubmitChanges, so the change is saved only if the caller's session saves
			// it.
			var purchaseOrder = PurchaseOrderRepository.GetPurchaseOrdersByBackOrderPurchaseEventId((IUnitOfWork)ds, purchaseEventId);

			if (purchaseOrder != null)
			{
				purchaseOrder.BackOrderedEventId = null;
			}
		}

		/// <summary>
		/// To get the purchase status
		/// If receive item event is full received then the purchase is full received too and mark flag to 0
		/// To makr as 1 if full receive only
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="orderId"></param>
		public int GetPurchaseStatus(IDataSession ds, int orderId)
		{
			// The status is read through a separate summary session opened with false and disposed
			// on return.
			using (var unitOfWork = CompanyFile.GetSummaryDataSession(false))
			{
				return ((IPurchaseOrderRepository)Repository).GetPurchaseStatus(unitOfWork, orderId);
			}
		}

		public void RemovePurchaseOrderTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId)
		{
			((IPurchaseOrderRepository)Repository).RemovePurchaseOrderTemplateReferenceBySourceTemplateId((IUnitOfWork)ds, sourceTemplateId);
		}

		/// <summary>
		/// Authorizes and opens its own unit of work; the session overload calls ToList, so all
		/// orders are read before that unit of work is disposed.
		/// </summary>
		public IEnumerable<IPurchaseOrder> GetPurchaseOrders(int? cardId, DateTime from, DateTime to)
		{
			Authorize();

			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetPurchaseOrders(uow, cardId, from, to);
			}
		}

		/// <summary>
		/// Without a cardId, orders for every card in the date range are returned.
		/// </summary>
		public IEnumerable<IPurchaseOrder> GetPurchaseOrders(IDataSession ds, int? cardId, DateTime from, DateTime to)
		{
			var query = new PurchaseOrderQuery();

			if (cardId != null)
			{
				query.Add(new CardIdCriterion((int)cardId));
			}

			query.Add(new DateOccurredBetweenCriterion(from, to));

			return ((IPurchaseOrderRepository)Repository).GetItems((IUnitOfWork)ds, query).ToList();
		}

		/// <summary>
		/// Unlike GetPurchaseOrders, this returns the repository result without copying it to a
		/// list and filters on card only, not on date.
		/// </summary>
		public IEnumerable<IPurchaseOrder> GetAllPurchaseOrders(IDataSession ds, int? cardId)
		{
			var query = new PurchaseOrderQuery();

			if (cardId != null)
			{
				query.Add(new CardIdCriterion((int)cardId));
			}

			return ((IPurchaseOrderRepository)Repository).GetItems((IUnitOfWork)ds, query);
		}

		/// <summary>
		/// Authorizes and runs the lookup in its own unit of work.
		/// </summary>
		public IPurchaseOrder GetPurchaseOrdersByBackOrderPurchaseEventId(int purchaseEventId)
		{
			Authorize();

			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
			{
				return PurchaseOrderRepository.GetPurchaseOrdersByBackOrderPurchaseEventId(uow, purchaseEventId);
			}
		}

		public bool IsPurchaseOrderItemLayout(int purchaseEventId)
		{
			Authorize();

			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
			{
				return PurchaseOrderRepository.IsPurchaseOrderItemLayout(uow, purchaseEventId);
			}
		}

		/// <summary>
		/// Builds an unsaved duplicate, stores its Amount in CachedAmount before Reverse runs, and
		/// returns it; null input returns null.
		/// </summary>
		public IPurchaseOrder GetReversal(IPurchaseOrder originalEvent)
		{
			IPurchaseOrder duplicate = null;
			if (originalEvent != null)
			{
				duplicate = Repository.GetDuplicateItem((ISAPIPurchaseOrder) originalEvent);
				((PurchaseOrder) duplicate).CachedAmount = duplicate.Amount.Value;
				((PurchaseOrder) duplicate).Reverse();
			}
			return duplicate;
		}

		/// <summary>
        /// Get duplicate PO without RI of completed PO that is to be recommitted
        /// </summary>
        /// <param name="purchaseOrder"></param>
        /// <returns></returns>
		public IPurchaseOrder GetDuplicatePOWithoutRI(IPurchaseOrder purchaseOrder)
		{
			// Creates a new order from the given one through the repository and does not save it.
			return PurchaseOrderRepository.GetNewItem((ISAPIPurchaseOrder)purchaseOrder);
		}

		/// <summary>
		/// Each repository property asks RepositoryFactory on every access and casts the result;
		/// none of them caches the repository.
		/// </summary>
		private IPurchaseOrderTemplateRepository PurchaseOrderTemplateRepository
		{
			get
			{
				return ((IPurchaseOrderTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrderTemplate>());
			}
		}

		private IPurchaseOrderRepository PurchaseOrderRepository
		{
			get
			{
				return ((IPurchaseOrderRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>());
			}
		}

		private IReceiveItemEventRepository ReceiveItemEventRepository
		{
			get
			{
				return ((IReceiveItemEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>());
			}
		}
		private ILocationRepository LocationRepository
		{
			get
			{
				return (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();
			}
		}
		private IItemRepository ItemRepository
		{
			get
			{
				return ((IItemRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>());
			}
		}
		private ICompanyPreferencesService CompanyPreferencesService
		{
			// Creates the preferences service on first use and keeps it in
			// _companyPreferencesService for the lifetime of this service.
			get { return _companyPreferencesService ?? (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile)); }
		}

		/// <summary>
		/// Checks whether the purchase order contains an reference to the given Shipping Method
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="shippingMethodId"></param>
		/// <returns></returns>
		public bool HasOrdersReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
		{
			// Counts orders using the shipping method; any count above 0 means the method is
			// referenced.
			var query = new PurchaseOrderQuery();
			query.Add(new PurchaseOrderShippingMethodIdCriterion(shippingMethodId));

			return ((IPurchaseOrderRepository)Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPIPurchaseOrder>)query) > 0;
		}

		/// <summary>
		/// Checks whether event records reference given job id
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="jobId"></param>
		/// <returns></returns>
		public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
		{
			return PurchaseOrderRepository.GetPurchaseOrdersByJobIdCount((IUnitOfWork)ds, jobId) > 0;
		}

		/// <param name="ds"></param>
		/// <param name="jobId"></param>
		public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
		{
			// Orders are copied to a list first. Only financial lines whose JobId matches are
			// cleared, and each order is saved through UpdateItemWithNoValidation.
			foreach (var eventToUpdate in PurchaseOrderRepository.GetPurchaseOrdersByJobId((IUnitOfWork)ds, jobId).ToListWithCheck())
			{
				foreach (var line in eventToUpdate.Lines.OfType<IPurchaseOrderFinancialLine>())
				{
					if (line.JobId == jobId)
					{
						line.JobId = null;
					}
				}

				UpdateItemWithNoValidation(ds, eventToUpdate);
			}
		}

		/// <summary>
		/// Checks whether event records reference given category Id
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="categoryId"></param>
		/// <returns></returns>
		public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
			var query = new PurchaseOrderQuery();
			query.Add(new PurchaseOrderCategoryIdCriterion(categoryId));

			return PurchaseOrderRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
		}

		private IEnumerable<ISAPIPurchaseOrder> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
			var query = new PurchaseOrderQuery();
			query.Add(new PurchaseOrderCategoryIdCriterion(categoryId));

			return PurchaseOrderRepository.GetItems((IUnitOfWork)ds, query);
		}


		/// <param name="ds"></param>
		/// <param name="categoryId"></param>
		public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
		{
			// Orders are copied to a list before the loop. Each one loses its CategoryId and is
			// saved through UpdateItemWithNoValidation.
			foreach (ISAPIPurchaseOrder eventToUpdate in GetEventsReferenceCategoryId(ds, categoryId).ToListWithCheck())
			{
				eventToUpdate.CategoryId = null;

				UpdateItemWithNoValidation(ds, eventToUpdate);
			}
		}

		/// <summary>
		/// Checks whether the purchase order contains an reference to the given account
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="accountId"></param>
		/// <returns></returns>
		public bool HasOrdersReferenceAccountId(IDataSession ds, int accountId)
		{
			// Uses HasAnyItems rather than a count, unlike the card and category checks.
			var query = new PurchaseOrderQuery();
			query.Add(new PurchaseOrderAccountIdCriterion(accountId));

			return PurchaseOrderRepository.HasAnyItems((IUnitOfWork)ds, query);
		}

        /// <summary>
        /// Checks whether the purchase order contains an reference to the given card
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new PurchaseOrderQuery();
            query.Add(new PurchaseOrderCardIdCriterion(cardId));

            return PurchaseOrderRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

		#region Tax Calculation
		/// <summary>
		/// Tax-exclusive path: the line's Amount stays as it is, and a tax transaction is computed
		/// on top of it, or cleared when taxCode is null. With reapportionTaxes true, every later
		/// line that has tax is recalculated as tax-exclusive.
		/// </summary>
		private IPurchaseOrder SetTaxLocally(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			IPurchaseOrderFinancialLine line = (IPurchaseOrderFinancialLine)purchaseOrder.Lines.ElementAt(lineIndex);
			CheckSetTaxParameters(purchaseOrder, purchaseOrder.Lines.ElementAt(lineIndex));

			if(typeof(IPurchaseQuoteAdjustmentLine).IsAssignableFrom(line.GetType()))
				throw new HuxleyApplicationException(ExceptionCodes.TaxCodeApplicationInvalid, "An adjustment line must use the other SetTax.");

			// Handle clearing of tax codes
			if (taxCode == null)
			{
				line.TaxTransaction = null;
			}
			else
			{
				//In current architecture, tax amount is calculated in business layer via the relationship defined by all ILines of a sale
				//In services layer, we get to create the tax transaction for a particular line in order to adhere to this architecture
				int lineNo = FindDataLineInEventLines(CreateLineDataList(purchaseOrder), lineIndex);
				// CreateLineDataList keeps each financial line's position in Lines, so
				// FindDataLineInEventLines can map lineIndex to the matching entry in that reduced
				// list.
				var tt = CreateTaxTransactionForLineTaxExclusive((ISAPIPurchaseOrder)purchaseOrder, lineNo, false, (ISAPITaxCode)taxCode);
				line.TaxTransaction = tt;
			}

			if (reapportionTaxes && (lineIndex + 1) < purchaseOrder.Lines.Count())
				ReapportionTaxes(purchaseOrder, lineIndex + 1, true, false, taxCodeMetaData);

			return purchaseOrder;
		}

		/// <summary>
		/// Tax-inclusive path: taxInclusiveAmount is the gross line total. Unidirectional codes
		/// store the gross as Amount and add tax on top through the exclusive SetTax. Adjustment
		/// lines get a transaction built directly from the gross, and other lines have tax split
		/// out so that Amount becomes gross minus tax.
		/// </summary>
		private IPurchaseOrder SetTaxLocally(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			CheckSetTaxParameters(purchaseOrder, purchaseOrder.Lines.ElementAt(lineIndex));
			IPurchaseOrderFinancialLine line = (IPurchaseOrderFinancialLine)purchaseOrder.Lines.ElementAt(lineIndex);
			// Handle unidirectional taxes
			if (taxCode != null && taxCode.CodeType == TaxCodeType.UniDirectional)
			{
				if (purchaseOrder.IsForeignPurchase)
				{
					line.AmountForeign = taxInclusiveAmount;
					// For example, 115 in foreign currency at a rate of 1.15 gives a local Amount
					// of 100 after local-currency rounding; a missing rate counts as 1.
					line.Amount.Value = RoundingUtility.RoundLocalCurrency(line.AmountForeign.GetValueOrDefault() / purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1));
				}
				else
				{
					line.Amount.Value = taxInclusiveAmount;
				}

				// This public SetTax call reapportions the following lines itself. As a result,
				// the reapportionTaxes argument is only read in the last branch, and adjustment
				// lines never reapportion.
				SetTax(purchaseOrder, lineIndex, taxCode);
			}
			else if (typeof(IPurchaseOrderAdjustmentLine).IsAssignableFrom(line.GetType()))
			{
				// Without a code the gross becomes Amount as is, in foreign and local currency
				// alike.
				if (taxCode == null)
				{
					line.TaxTransaction = null;
					if (purchaseOrder.IsForeignPurchase)
					{
						line.AmountForeign = taxInclusiveAmount;
						line.Amount.Value = RoundingUtility.RoundLocalCurrency(line.AmountForeign.GetValueOrDefault() / purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1));
					}
					else
					{
						line.Amount.Value = taxInclusiveAmount;
					}
				}
				else
				{
					var tax = (ISAPITaxService)CompanyFile.Application.CreateService<ITaxServiceLocal>(CompanyFile);
					// With a code the transaction is built from the gross amount, and Amount is
					// left unchanged.
					line.TaxTransaction = tax.CreateTaxTransaction(taxCode, purchaseOrder.DateOccurred, taxInclusiveAmount, true, false);
				}
			}
			else
			{
				// Handle the clearing of tax codes
				if (taxCode == null)
				{
					line.TaxTransaction = null;
					if (purchaseOrder.IsForeignPurchase)
					{
						line.AmountForeign = taxInclusiveAmount;
						line.Amount.Value = RoundingUtility.RoundLocalCurrency(line.AmountForeign.GetValueOrDefault() / purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1));
					}
					else
					{
						line.Amount.Value = taxInclusiveAmount;
					}
				}
				else
				{
					// Tax code is supplied
					//In current architecture, tax amount is calculated in business layer via the relationship defined by all ILines of a sale
					//In services layer, we get to create the tax transaction for a particular line in order to adhere to this architecture
					int lineNo = FindDataLineInEventLines(CreateLineDataList(purchaseOrder), lineIndex);
					// For example, a gross of 110 from which the code takes 10 of tax leaves an
					// Amount of 100.
					var tt = CreateTaxTransactionForLineTaxInclusive((ISAPIPurchaseOrder)purchaseOrder, lineNo, false, (ISAPITaxCode)taxCode, taxInclusiveAmount);
					line.TaxTransaction = tt;

					// Line amount excl tax = total amount including tax - total tax
					decimal amountExclusiveOfTax = taxInclusiveAmount - ((purchaseOrder.IsForeignPurchase) ? tt.EffectiveTaxAmountForeign : tt.EffectiveTaxAmount.Value);

					if (purchaseOrder.IsForeignPurchase)
					{
						line.AmountForeign = amountExclusiveOfTax;
						// The local amount is the rounded local value of the foreign gross minus
						// the local tax, so Amount plus local tax equals that rounded gross. For
						// example, a foreign gross of 230 at rate 2 with local tax 10 gives 115
						// minus 10, so 105.
						decimal localAmountPreCalc = RoundingUtility.RoundLocalCurrency((line.AmountForeign + tt.EffectiveTaxAmountForeign).Value / purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1));
						line.Amount.Value = localAmountPreCalc - tt.EffectiveTaxAmount.Value;
					}
					else
					{
						line.Amount.Value = amountExclusiveOfTax;
					}
				}
				// Following lines are reapportioned as tax-inclusive here.
				if (reapportionTaxes && (lineIndex + 1) < purchaseOrder.Lines.Count())
					ReapportionTaxes(purchaseOrder, lineIndex + 1, false, false, taxCodeMetaData);
			}
			return purchaseOrder;
		}

		/// <summary>
		/// Applies the selected tax to the supplied line, forces a re-calculation of subsequent tax amounts
		/// </summary>
		/// <param name="purchaseOrder"></param>
		/// <param name="lineIndex"></param>
		/// <param name="taxCode"></param>
		/// <returns></returns>
		public IPurchaseOrder SetTax(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode)
		{
			// Both public SetTax overloads pass a null tax-code dictionary and always reapportion
			// the later lines.
			return SetTaxLocally(purchaseOrder, lineIndex, taxCode, null);
		}

		/// <summary>
		/// Purchase order Tax Code and Tax Inclusive set process
		/// </summary>
		/// <param name="purchaseOrder"></param>
		/// <param name="lineIndex"></param>
		/// <param name="taxCode"></param>
		/// <param name="taxInclusiveAmount"></param>
		/// <returns></returns>
		public IPurchaseOrder SetTax(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
		{
			return SetTaxLocally(purchaseOrder, lineIndex, taxCode, taxInclusiveAmount, null);
		}
		#endregion
		#region ITaxServiceLocalTax members

		/// <summary>
		/// Interface members that behave like SetTax, except that callers can supply a tax-code
		/// dictionary for the reapportion pass.
		/// </summary>
		public IPurchaseOrder SetTaxLocally(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			return SetTaxLocally(purchaseOrder, lineIndex, taxCode, taxCodeMetaData, true);
		}

		public IPurchaseOrder SetTaxLocally(IPurchaseOrder purchaseOrder, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			return SetTaxLocally(purchaseOrder, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
		}
		#endregion
		#region ITaxServiceTax-Calculation Members
		/// <summary>
		/// Creates a tax transaction for the specified line
		/// </summary>
		/// <param name="purchaseOrder"></param>
		/// <param name="lineNo"></param>
		/// <param name="isCollected"></param>
		/// <param name="taxCode"></param>
		/// <returns></returns>
		public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPIPurchaseOrder purchaseOrder, int lineNo, bool isCollected, ISAPITaxCode taxCode)
		{
			// After the inputs are checked, the full financial-line list goes to the local tax
			// service together with the line's position in it, so the line's tax is computed
			// against the whole order.
			CheckCreateTaxTransactionForLineParameters(lineNo, purchaseOrder, taxCode);

			List<LineData> dataLines = CreateLineDataList(purchaseOrder);
			return ((ISAPITaxService)CompanyFile.Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxExclusive(dataLines, lineNo, purchaseOrder.DateOccurred, isCollected, taxCode, purchaseOrder);
		}

		/// <summary>
		/// Creates a tax transaction for the specified line
		/// </summary>
		/// <param name="purchaseOrder"></param>
		/// <param name="lineNo"></param>
		/// <param name="isCollected"></param>
		/// <param name="taxCode"></param>
		/// <param name="taxInclusiveAmount"></param>
		/// <returns></returns>
		public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPIPurchaseOrder purchaseOrder, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
		{
			// Same as the exclusive variant, but the service also receives the gross amount from
			// which tax is split out.
			CheckCreateTaxTransactionForLineParameters(lineNo, purchaseOrder, taxCode);

			List<LineData> dataLines = CreateLineDataList(purchaseOrder);
			return ((ISAPITaxService)CompanyFile.Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxInclusive(dataLines, lineNo, purchaseOrder.DateOccurred, isCollected, taxCode, taxInclusiveAmount, purchaseOrder);
		}

		/// <summary>
		/// Builds one LineData per financial line and records that line's index in the full Lines
		/// list, so non-financial lines leave gaps. For example, a non-financial line at index 0
		/// followed by financial lines at 1 and 2 gives entries with indexes 1 and 2.
		/// </summary>
		private static List<LineData> CreateLineDataList(IVoucher<IPurchaseOrderLineBase> purchaseOrder)
		{
			List<LineData> dataLines = new List<LineData>();

			int lineIndex = 0;

			foreach (IPurchaseOrderLineBase l in purchaseOrder.Lines)
			{
				if (typeof(IPurchaseOrderFinancialLine).IsAssignableFrom(l.GetType()))
				{
					// Foreign orders pass AmountForeign, with a missing value counting as 0; local
					// orders pass Amount.
					LineData ld = CreateLineData((IPurchaseOrderFinancialLine)l, lineIndex, purchaseOrder.ForeignCurrencyId.HasValue);
					if (ld != null)
						dataLines.Add(ld);
				}
				lineIndex++;
			}
			return dataLines;
		}

		/// <summary>
		/// Item lines supply their UnitCount; any other financial line counts as one unit, and a
		/// missing AccountId becomes 0.
		/// </summary>
		private static LineData CreateLineData(IVoucherFinancialLine line, int lineIndex, bool isForeign)
		{
			decimal unitCount = 1.0m;

			IPurchaseOrderItemLine itemLine = line as IPurchaseOrderItemLine;

			if (itemLine != null)
				unitCount = itemLine.UnitCount;

			return new LineData(lineIndex, line.AccountId ?? 0, isForeign ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value, unitCount, line.TaxTransaction);
		}

		/// <summary>
		/// Walks from startingFromLineNumber to the last line and recomputes tax for each financial
		/// line that already has a tax transaction; lines without tax are skipped. A negative
		/// start, or one past the last line, throws ArgumentException.
		/// </summary>
		private void ReapportionTaxes(IPurchaseOrder purchaseOrder, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			if (startingFromLineNumber + 1 > purchaseOrder.Lines.Count || startingFromLineNumber < 0)
				throw new ArgumentException("Invalid line number");

			if (purchaseOrder == null)
				throw new ArgumentNullException("purchaseOrder");

			ISAPITaxService localTaxService = (ISAPITaxService)CompanyFile.Application.CreateService<ITaxServiceLocal>(CompanyFile);

			// Recalculate the tax
			for (int i = startingFromLineNumber; i < purchaseOrder.Lines.Count; ++i)
			{
				// Only process tax rows that have a tax code
				if (typeof(IPurchaseOrderFinancialLine).IsAssignableFrom(purchaseOrder.Lines[i].GetType()))
				{
					IPurchaseOrderFinancialLine currentLine = purchaseOrder.Lines[i] as IPurchaseOrderFinancialLine;
					if (currentLine != null && currentLine.TaxTransaction != null)
					{
						ReapportionTaxesForLine(purchaseOrder, currentLine, i, isTaxExclusive, isCollected, localTaxService , taxCodeMetaData);
					}
				}
			}
		}

		/// <summary>
		/// The line list is rebuilt for every line because earlier passes may have changed amounts.
		/// The new transaction's amounts are copied into the existing transaction object instead of
		/// replacing it.
		/// </summary>
		private void ReapportionTaxesForLine(IPurchaseOrder purchaseOrder, IPurchaseOrderFinancialLine currentSaleLine, int lineNumber, bool isTaxExclusive, bool isCollected, ISAPITaxService taxService, IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			List<LineData> dataLines = CreateLineDataList(purchaseOrder);

			ITaxTransaction oldTxn = currentSaleLine.TaxTransaction;
			int lineNo = FindDataLineInEventLines(dataLines, lineNumber);

			if (isTaxExclusive)
			{
				CopyComponentAmounts(taxService.CreateTaxTransactionForLineTaxExclusive(dataLines, lineNo, purchaseOrder.DateOccurred, isCollected, (ISAPITaxCode)oldTxn.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData), purchaseOrder), oldTxn);
			}
			else // tax inclusive
			{
				// The gross is the current amount plus the old tax, so the gross stays fixed and
				// only its split changes; for example, 100 plus 10 recomputed to 8 of tax leaves
				// Amount 102.
				decimal taxInclusiveAmount = currentSaleLine.Amount.Value + currentSaleLine.TaxTransaction.EffectiveTaxAmount.Value;

				ITaxTransaction newTxn = taxService.CreateTaxTransactionForLineTaxInclusive(dataLines, lineNo, purchaseOrder.DateOccurred, isCollected, (ISAPITaxCode)oldTxn.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData), taxInclusiveAmount, purchaseOrder);
				CopyComponentAmounts(newTxn, oldTxn);

				currentSaleLine.Amount.Value = taxInclusiveAmount - newTxn.EffectiveTaxAmount.Value;
			}
		}
		#endregion
		#region IOrderVoucherServiceUpdate-DocumentAction Members

		/// <summary>
		/// Runs the repository update in a new summary session inside a transaction scope. The
		/// scope is completed only after SubmitChanges returns, so an exception leaves it
		/// uncompleted.
		/// </summary>
		public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
		{
			using (var transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
			{
				using (var uow = CompanyFile.GetSummaryDataSession(false))
				{
					UpdateDocumentAction(uow, ids, documentActionPerformed);
					uow.SubmitChanges();
				}

				transaction.Complete();
			}
		}

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
		{
			PurchaseOrderRepository.UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);
		}
		#endregion

		/// <summary>
		/// Runs only when changeable transactions are off and the order has a receive item that
		/// came from a source order. It saves completed duplicates of that order and receive item,
		/// then saves reversals of both, dated like purchaseOrderEvent and with a memo naming the
		/// duplicate receive item's number.
		/// </summary>
		public void ReverseAndCreateNewReceiveItemEvent(IPurchaseOrder purchaseOrderEvent)
		{
			using (var uow = CompanyFile.GetSummaryDataSession(false))
			{
				var receiveItemService = CompanyFile.Application.CreateService<ISAPIReceiveItemEventService>(CompanyFile);
				// The preferences are read twice; a null result skips the whole reversal.
				if (CompanyPreferencesService.GetPreferences()!=null && !((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).ChangeableTransactions)
				{
					var receiveItemToReverse = receiveItemService.GetItemByOrderId(purchaseOrderEvent.Id);
					if (receiveItemToReverse != null)
					{
						if (receiveItemToReverse.SourcePurchaseOrderId.HasValue)
						{
							var orderToReverse = GetItemById(receiveItemToReverse.SourcePurchaseOrderId.Value);
							if (orderToReverse != null)
							{
								var orderToReverseDupe = (IPurchaseOrder) Repository.GetDuplicateItem((ISAPIPurchaseOrder) orderToReverse);
								var savedOrderToReverse = SetPurchaseOrder(uow, orderToReverseDupe);

								var receiveItemToReverseDupe = receiveItemService.GetDuplicateReceiveItemEvent(receiveItemToReverse);
								// The duplicate receive item is linked to the saved duplicate
								// order and submitted immediately.
								var savedReceiveItemToReverse = SetReceiveItemEvent(uow, receiveItemToReverseDupe, savedOrderToReverse, receiveItemService, true);

								if (savedOrderToReverse != null && savedReceiveItemToReverse != null)
								{
									// The reversal is built only when both duplicates were saved.
									var revOrder = GetReversal(savedOrderToReverse);
									revOrder.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, savedReceiveItemToReverse.EventId);
									revOrder.DateOccurred = purchaseOrderEvent.DateOccurred;

									var savedRevOrder = SetPurchaseOrder(uow, revOrder);

									var revReceiveItemToReverse = receiveItemService.GetReversal(savedReceiveItemToReverse);
									revReceiveItemToReverse.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, savedReceiveItemToReverse.EventId);
									revReceiveItemToReverse.DateOccurred = purchaseOrderEvent.DateOccurred;

									SetReceiveItemEvent(uow, revReceiveItemToReverse, savedRevOrder, receiveItemService, true);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Repository update plus SubmitChanges in its own summary session, without a transaction
		/// scope.
		/// </summary>
		public void UpdateReportableStatus (IEnumerable<IReportablePaymentDTO> reportablePayments)
		{
			using (var uow = CompanyFile.GetSummaryDataSession(false)) {
				PurchaseOrderRepository.UpdateReportableStatus (uow, reportablePayments);
				uow.SubmitChanges();
			}
		}

		/// <summary>
		/// Marks the order Completed before inserting it and submits the session at once unless it
		/// is read-only; null input returns null.
		/// </summary>
		private IPurchaseOrder SetPurchaseOrder(IDataSession ds, IPurchaseOrder newPurchaseOrder)
		{
			ISAPIPurchaseOrder purchaseOrder = null;
			if (newPurchaseOrder != null)
			{
				((ISAPIPurchaseOrder) newPurchaseOrder).Status = PurchaseOrderStatus.Completed;
				purchaseOrder = (ISAPIPurchaseOrder) InsertItem(ds, newPurchaseOrder, false);
				if (!((IUnitOfWork) ds).ReadOnly)
				{
					((IUnitOfWork) ds).SubmitChanges();
				}
			}
			return purchaseOrder;
		}

		/// <summary>
		/// Marks the receive item as not financially editable and points it at the saved order, or
		/// at no order when savedPo is null. Its lines are paired with the order's inventoried item
		/// lines before it is inserted.
		/// </summary>
		private IReceiveItemEvent SetReceiveItemEvent(IDataSession ds, IReceiveItemEvent newRIEvent, IPurchaseOrder savedPo, ISAPIReceiveItemEventService receiveItemService, bool isSubmitChanges)
		{
			ISAPIReceiveItemEvent savedRi = null;
			if (newRIEvent != null)
			{
				((ISAPIReceiveItemEvent)newRIEvent).IsFinanciallyEditable = false;
				newRIEvent.SourcePurchaseOrderId = (savedPo != null) ? savedPo.Id : (int?)null;

				var itemservice = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
				// This is checking to see if the PO contains inventoried lines
				List<PurchaseOrderItemLine> revOrderLinesWithInventory = (savedPo != null) ? savedPo.Lines.OfType<PurchaseOrderItemLine>().OrderBy(l => l.Id).Where(a => itemservice.AreAnyInventoriedItem(new List<int>() { a.ItemId.GetValueOrDefault()}.ToArray()) ).ToList() : null;
				if (revOrderLinesWithInventory != null)
				{
					for (int i = 0; i < revOrderLinesWithInventory.Count; i++)
					{
						// newRIEvent.Lines must hold at least one line for each inventoried order
						// line, in the same order.
						newRIEvent.Lines[i].PurchaseOrderItemLineId = revOrderLinesWithInventory[i].Id;
					}
				}
				savedRi = (ISAPIReceiveItemEvent)receiveItemService.InsertItem(ds, newRIEvent, true);
				// isSubmitChanges false leaves saving to the caller, as ReverseReceiveItem does.
				if (!((IUnitOfWork)ds).ReadOnly && isSubmitChanges)
				{
					((IUnitOfWork)ds).SubmitChanges();
				}
			}
			return savedRi;
		}

		/// <summary>
		/// Authorizes, then deletes every id inside one transaction scope; the scope is completed
		/// only when every delete succeeds.
		/// </summary>
		public override bool DeleteItems(IEnumerable<int> items, out IEnumerable<IValidationResult> results)
		{
			Authorize();

			using (var transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
			{
				if (!PerformDeleteItems(items, out results))
				{
					return false;
				}

				transaction.Complete();
			}
			return true;
		}

		/// <summary>
		/// Deletes the purchase orders with <see cref="IPurchaseOrder.Id"/> in the specified items List
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		private bool PerformDeleteItems(IEnumerable<int> items, out IEnumerable<IValidationResult> results)
		{
			// Stops at the first failed delete without calling SubmitChanges and returns the
			// results gathered so far, the failing one included. Union also drops results that
			// compare equal.
			results = new List<IValidationResult>();

			using (var uow = CompanyFile.GetSummaryDataSession(false))
			{
				foreach (int item in items)
				{
					IEnumerable<IValidationResult> iresults;
					var itemToDelete = GetItemById(uow, item);
					var error = DeleteItem(uow, itemToDelete, out iresults);
					// Accummulate the failed results
					results = results.Union(iresults);
					if (error == false)
					{
						return false;
					}
				}
				uow.SubmitChanges();
			}
			return true;
		}

		/// <summary>
		///   Delete the Purchase Order
		/// </summary>
		/// <param name="ds">
		///   The data session in which to perform the deletion
		/// </param>
		/// <param name="item">
		///   The purchase order to delete
		/// </param>
		/// <param name="results"></param>
		/// <returns></returns>
		public override bool DeleteItem(IDataSession ds, IPurchaseOrder item, out IEnumerable<IValidationResult> results)
		{
			// The public overload always asks for validation warnings.
			return DeleteItem(ds, item, out results, true);
		}

		/// <summary>
		///   Delete the Purchase Order
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item"></param>
		/// <param name="results"></param>
		/// <param name="returnValidationWarnings"></param>
		/// <returns></returns>
		protected override bool DeleteItem(IDataSession ds, IPurchaseOrder item, out IEnumerable<IValidationResult> results, bool returnValidationWarnings)
		{
			// When changeable transactions are off and the order has a receive item, deletion
			// becomes a reversal: a reversing order and receive item are posted, and the original
			// order is kept. In every other case the base delete runs.
			using (var transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
			{
				results = new List<IValidationResult>();
				if (!((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).ChangeableTransactions)
				{
					// The status is saved because ReverseReceiveItem sets it to Completed; it is
					// restored when no reversal took place.
					PurchaseOrderStatus initialIsComplete = item.Status;

					if(ReverseReceiveItem(ds, item))
					{
						transaction.Complete();
						return true;
					}

					((ISAPIPurchaseOrder)item).Status = initialIsComplete;
				}

				if (base.DeleteItem(ds, item, out results, returnValidationWarnings))
				{
					transaction.Complete();
					return true;
				}
				// The scope is completed on both outcomes; the false return, with results, reports
				// that the base refused the delete.
				transaction.Complete();
				return false;
			}
		}
		protected override void OnBeforeItemDelete(IDataSession ds, IPurchaseOrder itemToDelete)
		{
			// Before the base removes the order, its linked purchase-event references, receive
			// items and the paired order of a reversal are removed.
			DeleteAllLinkToPO(ds, itemToDelete);
		}
		/// <summary>
		/// Finds this order's receive item and its partner in a reversal pair. It clears
		/// purchase-event references, deletes both receive items and the other order of the pair,
		/// then submits the session.
		/// </summary>
		private void DeleteAllLinkToPO(IDataSession ds, IPurchaseOrder itemToDelete)
		{
			// dependency
			var receiveItemEventService = CompanyFile.Application.CreateService<ISAPIReceiveItemEventService>(CompanyFile);
			var purchaseEventService = CompanyFile.Application.CreateService<ISAPIPurchaseEventService>(CompanyFile);

			IReceiveItemEvent receiveItem = receiveItemEventService.GetItemByOrderId(ds, itemToDelete.Id);
			int purchaseOrderId = itemToDelete.Id;

			IReceiveItemEvent originalReceiveItem = null;
			IReceiveItemEvent reversalReceiveItem = null;
			int? originalPoId = null;
			int? reversedPoId = null;

			//Get the Purchase Order that is reversed
			if (receiveItem != null)
			{
				// Here the found receive item is the original. Its ReversedReceiveItemEventId
				// leads to the reversal, whose source order is deleted too, and whose Id replaces
				// purchaseOrderId for the reference clean-up.
				if (receiveItem.ReversedReceiveItemEventId != null)
				{
					originalReceiveItem = receiveItem;
					reversalReceiveItem = receiveItemEventService.GetItemById(receiveItem.ReversedReceiveItemEventId.Value);

					reversedPoId = purchaseOrderId = reversalReceiveItem.SourcePurchaseOrderId.Value;
				}
				else
				{
					// Here the found item counts as the reversal, and the repository is asked for
					// the receive item it reversed; when one exists, that item's source order is
					// deleted as well.
					reversalReceiveItem = receiveItem;

					var originalReceiveItemId = ReceiveItemEventRepository.GetReversalReceiveItemIdByReceiveItemId((IUnitOfWork)ds, receiveItem.Id);

					if (originalReceiveItemId != null && !originalReceiveItemId.IsNew())
					{
						originalReceiveItem = ReceiveItemEventRepository.GetItemById((IUnitOfWork)ds, originalReceiveItemId.Value);
						originalPoId = originalReceiveItem.SourcePurchaseOrderId.Value;
					}

				}
			}

			// References are cleared for purchaseOrderId, which the first branch may have changed
			// to the reversal's source order.
			purchaseEventService.DeleteOrderReferences(ds, purchaseOrderId);

			if (originalReceiveItem != null)
			{
				receiveItemEventService.DeleteItem(ds, originalReceiveItem.Id);
			}

			if (reversalReceiveItem != null)
			{
				receiveItemEventService.DeleteItem(ds, reversalReceiveItem.Id);
			}

			if (originalPoId != null)
			{
				DeleteItem(ds, originalPoId.Value);
			}

			if (reversedPoId != null)
			{
				DeleteItem(ds, reversedPoId.Value);
			}

			((IUnitOfWork)ds).SubmitChanges();
		}


		/// <summary>
		/// Reverse RI event and set the purchase order to completed, delete the receive item if possible
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="itemToDelete"></param>
		/// <returns></returns>
		private bool ReverseReceiveItem(IDataSession ds, IPurchaseOrder itemToDelete)
		{
			// Returns false and changes nothing when the order has no receive item. Otherwise it
			// marks the order Completed, saves a reversing order and receive item dated like the
			// order, and marks the original receive item non-editable. It then returns whether the
			// receive-item reversal was saved.
			var receiveItemService = CompanyFile.Application.CreateService<ISAPIReceiveItemEventService>(CompanyFile);
			var receiveItem = receiveItemService.GetItemByOrderId(ds, itemToDelete.Id);
			if (receiveItem != null)
			{
				((ISAPIPurchaseOrder)itemToDelete).Status = PurchaseOrderStatus.Completed;
				var revorder = GetReversal(itemToDelete);
				revorder.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, receiveItem.EventId);
				revorder.DateOccurred = itemToDelete.DateOccurred;

				var savedRevOrder = SetPurchaseOrder(ds, revorder);

				var revReceiveItem = receiveItemService.GetReversal(receiveItem);
				revReceiveItem.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, receiveItem.EventId);
				revReceiveItem.DateOccurred = itemToDelete.DateOccurred;

				// The receive item is inserted without SubmitChanges, whereas the order reversal
				// above was already submitted by SetPurchaseOrder unless the session is read-only.
				var savedReceiveItemEvent = SetReceiveItemEvent(ds, revReceiveItem, savedRevOrder, receiveItemService, false);

				// Set original copy of ReceiveItem Event as noneditable
				receiveItemService.SetReceiveItemEventToNonEditable(ds, receiveItem.Id);
				return savedReceiveItemEvent != null;
			}

			return false;
		}
	}
}
