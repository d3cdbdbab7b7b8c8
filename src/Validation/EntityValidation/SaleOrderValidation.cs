/*
 * Rule methods for a sale order. Each method takes the order as an untyped object and returns
 * false after writing a validation code into args.Result, or true when the rule passes or does not
 * apply. Duplicate and category checks read company preferences from args.Context. The customer-PO
 * check also puts the offending reference and the repository's answer into args.Result.Parameters.
 * Duplicate checks query the sale event, sale quote and sale order repositories in that order and
 * stop at the first hit. The private comparer is used only by the layout rule.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Utilities.Error;
using VALNEVIK.Huxley.ServiceModel.Utilities;
using VALNEVIK.Huxley.Core.Utilities.Collections;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Mappings.BankDeposit;
using VALNEVIK.Huxley.API.Mappings.Invoice;
using VALNEVIK.Huxley.API.Mappings.BillPayment;
using VALNEVIK.Huxley.API.Mappings.ReceivePayment;
using VALNEVIK.Huxley.API.Mappings.SpendMoney;
using VALNEVIK.Huxley.API.Mappings.CreditNote;
using VALNEVIK.Huxley.API.Mappings.RefundLink;
using VALNEVIK.Huxley.API.Mappings.TransferMoney;
using VALNEVIK.Huxley.API.Mappings.ReceiveMoney;
using VALNEVIK.Huxley.API.Mappings.Bill;
using VALNEVIK.Huxley.API.Mappings.GeneralJournal;

using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

using VALNEVIK.Huxley.Services.DataAccess.Entities;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.Utilities;
using VALNEVIK.Huxley.Services.Sales;
using VALNEVIK.Huxley.Services.Inventory;
using VALNEVIK.Huxley.Services.Reporting;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validators;
using VALNEVIK.Huxley.Services.Contracts;
using VALNEVIK.Huxley.Services.Employees;
using VALNEVIK.Huxley.Services.Validation.Rules;
using VALNEVIK.Huxley.Services.Validation.PropertyValidation;
using VALNEVIK.Huxley.Services.DataAccess.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation {
    public static class SaleOrderValidation {

        /// <summary>
        /// Runs only when duplicate warnings are on and the warning type includes events. The
        /// order's EventId and its own Id go to each of the three repositories.
        /// </summary>
        public static bool ValidationDuplicateOrderInvoice(object businessObject, BusinessRuleArgs args) {
            ISAPICompanyFile companyfile = (ISAPICompanyFile)args.CompanyFile;
            ISaleOrder Order = (ISaleOrder)businessObject;
            IUnitOfWork uow = (IUnitOfWork)args.DataSession;  //IUnitOfWork : IDataSession
            IIntCompanyPreferences pref = args.Context.Preferences;

            bool WarnDuplicateInvoice = pref.WarnDuplicateInvoice;
            PreferencesWarnForDuplicateOnSaleAction preferencesWarnForDuplicateOnSaleAction = pref.DuplicateSaleWarningType;
            // Both CheckEvents and CheckEventsAndCustomerPO enable this rule, so the combined
            // setting runs this check and ValidationDuplicateCustomerPO.
            bool checkWarningType = (preferencesWarnForDuplicateOnSaleAction == PreferencesWarnForDuplicateOnSaleAction.CheckEvents ||
                                        preferencesWarnForDuplicateOnSaleAction == PreferencesWarnForDuplicateOnSaleAction.CheckEventsAndCustomerPO);

            // Check for duplicate references
            if (WarnDuplicateInvoice && checkWarningType) {
                // All three lookups report the same code, so their order only decides which
                // queries run before the first match ends the method.
                if (((ISaleEventRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleEvent>()).IsDuplicateEventId(uow, Order.EventId, Order.Id))
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckEvents;
                    return false;
                }
                if (((ISaleQuoteRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleQuote>()).IsDuplicateEventId(uow, Order.EventId, Order.Id))
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckEvents;
                    return false;
                }
                if (((ISaleOrderRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleOrder>()).IsDuplicateEventId(uow, Order.EventId, Order.Id))
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckEvents;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the event check but keys on the customer card and ReferenceForCard. It runs when
        /// the warning type is CheckCustomerPO or CheckEventsAndCustomerPO.
        /// </summary>
        public static bool ValidationDuplicateCustomerPO(object businessObject, BusinessRuleArgs args) {
            ISAPICompanyFile companyfile = (ISAPICompanyFile)args.CompanyFile;
            ISaleOrder Order = (ISaleOrder)businessObject;
            IUnitOfWork uow = (IUnitOfWork)args.DataSession;
            IIntCompanyPreferences pref = args.Context.Preferences;

            // Check for duplicate references and warning duplicate of Sale Invoice orders
            bool WarnDuplicateInvoice = pref.WarnDuplicateInvoice;
            PreferencesWarnForDuplicateOnSaleAction preferencesWarnForDuplicateOnSaleAction = pref.DuplicateSaleWarningType;
            bool checkCustomerPO = (preferencesWarnForDuplicateOnSaleAction == PreferencesWarnForDuplicateOnSaleAction.CheckCustomerPO ||
                                        preferencesWarnForDuplicateOnSaleAction == PreferencesWarnForDuplicateOnSaleAction.CheckEventsAndCustomerPO);
            if (WarnDuplicateInvoice && checkCustomerPO) {
                // With no card or an empty customer reference there is nothing to match on, and
                // the rule passes.
                if (Order.CardId != null && !string.IsNullOrEmpty(Order.ReferenceForCard)) {
                    // A non-empty string from the repository counts as a duplicate. The sale event
                    // lookup is given 0 as its last argument, where the order lookup below is
                    // given the order's own Id.
                    string saleEventrepositoryByCustomerPO = ((ISaleEventRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleEvent>()).IsDuplicateCustomerPo(uow, (int)Order.CardId, Order.ReferenceForCard, 0);
                    if (!string.IsNullOrEmpty(saleEventrepositoryByCustomerPO)) {
                        args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckCustomerPO;
                        // Parameter 0 is the entered reference and parameter 1 is the string the
                        // repository returned, both available to the message.
                        args.Result.Parameters = new object[] { Order.ReferenceForCard, saleEventrepositoryByCustomerPO };
                        return false;
                    }

                    // The quote lookup is given null as its last argument rather than an id.
                    string saleQuoterepositoryByCustomerPO = ((ISaleQuoteRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleQuote>()).GetDuplicateItemByCustomerPO(uow, (int)Order.CardId, Order.ReferenceForCard, null);
                    if (!string.IsNullOrEmpty(saleQuoterepositoryByCustomerPO)) {
                        args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckCustomerPO;
                        args.Result.Parameters = new object[] { Order.ReferenceForCard, saleQuoterepositoryByCustomerPO };
                        return false;
                    }

                    string saleOrderrepositoryByCustomerPO = ((ISaleOrderRepository)companyfile.RepositoryFactory.GetRepository<ISAPISaleOrder>()).GetDuplicateItemByCustomerPO(uow, (int)Order.CardId, Order.ReferenceForCard, (int)Order.Id); // except this order itself
                    if (!string.IsNullOrEmpty(saleOrderrepositoryByCustomerPO)) {
                        args.Result.Code = ValidationCodes.DuplicateSaleInvoiceCheckCustomerPO;
                        args.Result.Parameters = new object[] { Order.ReferenceForCard, saleOrderrepositoryByCustomerPO };
                        return false;
                    }
                }
            }
            return true;

        }


        /// <summary>
        /// SaleOrderFinancialLine instances, including subclasses, are counted; the rule fails as
        /// soon as a second luxury car tax line is seen.
        /// </summary>
        public static bool ValidationOnlyOneLCTAllowed(object businessObject, BusinessRuleArgs args) {
            ISaleOrder order = (ISaleOrder)businessObject;
            int totalLCT = 0;
            // Worked example: lines with tax codes GST, LCT, LCT. The count goes 0, 1, 2, and the
            // third line returns false with OnlyOneLCTAllowed. A single LCT line leaves the count
            // at 1 and the rule passes.
            foreach (var line in order.Lines) {
                if (line is SaleOrderFinancialLine && ((SaleOrderFinancialLine)line).TaxTransaction != null) {
                    // A line with no tax, or whose tax code is not found, adds nothing to the count.
                    var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, ((SaleOrderFinancialLine)line).TaxTransaction.TaxCodeId);
                    if (taxCode != null && taxCode.CodeType == TaxCodeType.LuxuryCarTax) {
                        totalLCT++;
                    }
                    if (totalLCT >= 2) {
                        args.Result.Code = ValidationCodes.OnlyOneLCTAllowed;
                        return false;
                    }
                }
            }
            return true;
        }

        // Validate a Card
        public static bool ValidateCard(object businessObject, BusinessRuleArgs args) {
            // An order with no card passes here.
            ISaleOrder order = (ISaleOrder)businessObject;
            if (order.CardId == null) {
                return true;
            }

            // A card id that resolves to nothing also passes. Only a found card is checked.
            ICard card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, order.CardId.Value);
            if (card != null) {
                if (card.Type == CardType.Customer) {
                    // The cast to ICustomer relies on a card of type Customer being a customer
                    // object. A customer whose selling details are on hold fails with
                    // CardIsOnHold.
                    if (((ICustomer)card).SellingDetails.IsOnHold) {
                        args.Result.Code = ValidationCodes.CardIsOnHold;
                        return false;
                    }
                    return true;
                }
                else if (card.Type == CardType.ThisCompany) {
                    return true;
                }
                else {
                    args.Result.Code = ValidationCodes.InvalidCardType;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The logic decides if the sale order invoice has more than one layout type
        /// a) Time billing
        /// b) Item lines
        /// c) Professional or miscellaneous lines (Ordinary layout)
        /// </summary>
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args) {
            // Distinct with the type comparer is meant to keep one line per concrete line type; only
            // which layouts are present matters here.
            List<SaleOrderFinancialLine> lineTypeList = args.GetBusinessObject<ISaleOrder>().Lines.Where(t => t.GetType().GetInterface("ISaleOrderFinancialLine", false) != null).Cast<SaleOrderFinancialLine>().Distinct(new SaleOrderFinanceLineComparer()).ToList();
            // Each flag records whether any line of that concrete type is present.
            bool hasAtLeastOneTimeBillingLine = lineTypeList.OfType<SaleOrderTimeBillingLine>().Any();
            bool hasAtLeastOneMiscLine = lineTypeList.OfType<SaleOrderMiscellaneousLine>().Any();
            bool hasAtLeastOneRetailLine = lineTypeList.OfType<SaleOrderLine>().Any();
            bool hasAtLeastOneProLine = lineTypeList.OfType<SaleOrderProfessionalLine>().Any();
            bool hasAtLeastOneItemLine = lineTypeList.OfType<SaleOrderItemLine>().Any();
            bool includedItemInTimeBillingInv = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            bool useHybridLayout = args.Context.Preferences.UseHybridLayout;

            // Each entry stands for one layout group, and the rule fails when more than one entry
            // is true. Miscellaneous and professional lines are always groups of their own.
            List<bool> lastLayoutTypeList = new List<bool> { hasAtLeastOneMiscLine, hasAtLeastOneProLine };
            bool layoutTypesAdded = false;
            // For a new order not created from a quote or a template, and when the user preference
            // does not include items on time-billing invoices, time billing becomes a separate
            // group.
            if (!includedItemInTimeBillingInv && args.GetBusinessObject<ISaleOrder>().IsNew) {
                if (!args.GetBusinessObject<ISAPISaleOrder>().OriginatingQuoteId.HasValue) {
                    if (!args.GetBusinessObject<ISAPISaleOrder>().SourceTemplateId.HasValue) {
                        lastLayoutTypeList.Add(hasAtLeastOneTimeBillingLine);

                        // Under the hybrid layout, item lines and SaleOrderLine lines share one
                        // group. Otherwise each is its own group.
                        if (useHybridLayout) {
                            lastLayoutTypeList.Add(hasAtLeastOneItemLine || hasAtLeastOneRetailLine);
                        }
                        else {
                            lastLayoutTypeList.Add(hasAtLeastOneItemLine);
                            lastLayoutTypeList.Add(hasAtLeastOneRetailLine);
                        }
                        layoutTypesAdded = true;
                    }
                }
            }

            // In every other case, time billing shares a group with item lines, and with
            // SaleOrderLine lines too under the hybrid layout. Example: a time-billing line plus
            // an item line, no hybrid layout, on an existing order gives [false, false, true,
            // false], which passes. The same lines on a new order built from scratch give [false,
            // false, true, true, false], which fails.
            if (!layoutTypesAdded) {
                if (useHybridLayout) {
                    lastLayoutTypeList.Add(hasAtLeastOneTimeBillingLine || hasAtLeastOneItemLine || hasAtLeastOneRetailLine);
                }
                else {
                    lastLayoutTypeList.Add(hasAtLeastOneTimeBillingLine || hasAtLeastOneItemLine);
                    lastLayoutTypeList.Add(hasAtLeastOneRetailLine);
                }
            }

            // Aggregate the layout-type count
            if (lastLayoutTypeList.Count(t => t == true) > 1) {
                // Reached when two or more layout groups are present, such as a miscellaneous line
                // together with a professional line.
                args.Result.Code = ValidationCodes.OneLayoutTypeExceedAllowedNumber;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Check that a category is set when categories are required
        /// </summary>
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args) {
            ISaleOrder order = (ISaleOrder)businessObject;

            IIntCompanyPreferences pref = args.Context.Preferences;

            // Fails only when categories are tracked, a category is required (Yes), and the order
            // has none.
            if (pref.TrackCategories) {
                if (pref.RequireCategory == PreferencesUseCategoryTrackingAction.Yes) {
                    if (order.CategoryId == null) {
                        args.Result.Code = ValidationCodes.MissingCategory;
                        return false;
                    }
                }
            }
            return true;
        }

        // Validation Credit Limit for Sale Order.
        public static bool ValidationCreditLimit(object businessObject, BusinessRuleArgs args) {
            ISAPICompanyFile companyfile = (ISAPICompanyFile)args.CompanyFile;
            ISaleOrder Order = (ISaleOrder)businessObject;

            // check "Use credit limit warning"
            if (args.Context.Preferences.UseCreditLimitWarning) {
                // The whole check runs only when the credit limit warning preference is on and the
                // order has a card.
                if (Order.CardId != null) {
                    // A card that is not a customer, or has no selling details, skips the check.
                    var sapiCustomer = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, (int)Order.CardId) as ICustomer;
                    if (sapiCustomer != null && sapiCustomer.SellingDetails != null) {
                        // A limit of zero or less means the customer has no limit, and the order
                        // passes.
                        if (sapiCustomer.SellingDetails.CreditLimit.Value > decimal.Zero) {
                            // oversold amount = current balance + this sale amount + its tax
                            var sapiBalance = (ISAPICardBalanceAndHistory)companyfile.Application.CreateService<ISAPICardBalanceAndHistoryService>(companyfile).GetItemByCardId((int)Order.CardId);
                            // A missing balance record counts as zero. Example: balance 800 +
                            // amount 300 + tax 30 gives 1130. Against a limit of 1000 that fails,
                            // while a total exactly equal to the limit passes because the
                            // comparison is strict.
                            decimal overSoldAmt = (sapiBalance == null ? decimal.Zero : sapiBalance.CurrentBalance) + Order.Amount.Value + Order.EffectiveTaxAmount.Value;

                            // check if oversold amount is greater than credit limit
                            if (sapiCustomer.SellingDetails.CreditLimit.Value < overSoldAmt) {
                                args.Result.Code = ValidationCodes.CreditLimitExceededForSaleOrder;
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        //Compares lines by their type
        private class SaleOrderFinanceLineComparer : IEqualityComparer<SaleOrderFinancialLine> {
            /// <summary>
            /// Two lines count as equal when their runtime types match, whatever their contents.
            /// </summary>
            public bool Equals(SaleOrderFinancialLine x, SaleOrderFinancialLine y) {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(SaleOrderFinancialLine obj) {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Counts the lines implementing ISaleOrderFreightLine. Zero or one passes, and two or more
        /// fail with Single_Freight_Line_Allowed.
        /// </summary>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args) {
            ISaleOrder order = (ISaleOrder)businessObject;
            var freightLineCollection = order.Lines.OfType<ISaleOrderFreightLine>();
            if (freightLineCollection != null && freightLineCollection.Count() > 1) {
                args.Result.Code = ValidationCodes.Single_Freight_Line_Allowed;
                return false;
            }
            return true;
        }

    }
}
