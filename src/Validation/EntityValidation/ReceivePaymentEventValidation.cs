/*
 * Holds business rules for receive-payment events; each takes the entity and BusinessRuleArgs and
 * returns true to pass. Rules that reject the event set a validation code on args.Result.Code
 * before returning false. The card-based rules load the card through args.Context. Apart from the
 * customer check itself, they act only when that card is a customer: the customer must have sales
 * or open sale orders, and every sale order or sale event named by a line must belong to that
 * customer. The two not-updatable rules take their property names from the static fields and hand
 * the dirty check to ValidationUtility.
 */
using System.Collections.Generic;
using System.Linq;
using Huxley.Services.API.Core;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.EntityServices;
using VALNEVIK.Huxley.API.Services.Responses;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using SAPIAccount = VALNEVIK.Huxley.Services.API.Entities.ISAPIAccount;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceivePaymentEventValidation
    {
        public static bool CardIsCustomer(object entity, BusinessRuleArgs args)
        {
            // A null entity from the failed cast and a missing CardId both fail with the same
            // invalid-customer code used for a card that is not found or is not a customer.
            var receivePaymentEvent = entity as IReceivePaymentEvent;
            if (receivePaymentEvent == null || receivePaymentEvent.CardId == null)
            {
                args.Result.Code = ValidationCodes.TransferEventValidationInvalidCustomer;
                return false;
            }

            var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, receivePaymentEvent.CardId.Value);
            if (card != null &&
                card.Type == CardType.Customer)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.TransferEventValidationInvalidCustomer;
            return false;
        }

        public static bool CardHasSales(object businessObject, BusinessRuleArgs args)
        {
            // Fails only for a customer card with no sale events and no open sale orders; for
            // example, zero sales and two open orders pass. A missing CardId, an unknown card or a
            // non-customer card passes here.
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var receivePaymentEvent = (IBaseTransferEvent)businessObject;
            if (receivePaymentEvent.CardId != null)
            {
                var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, receivePaymentEvent.CardId.Value);
                if (card != null &&
                    card.Type == CardType.Customer)
                {
                    var saleEventRepository = companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>() as ISaleEventRepository;
                    var customerSaleCount = saleEventRepository.GetSalesByCustomerCount(companyFile, card.Id);
                    if (customerSaleCount == 0)
                    {
                        // Open sale orders are counted only when there are no sales, so either one
                        // is enough for the customer to pass.
                        var saleOrdersRepository = companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>() as ISaleOrderRepository;
                        var numberOfOpenSaleOrders = saleOrdersRepository.GetNumberOfOpenSaleOrders(companyFile, card.Id);
                        if (numberOfOpenSaleOrders == 0)
                        {
                            args.Result.Code = ValidationCodes.ReceivePaymentEventValidationCardHasNoSales;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public static bool LineOrdersBelongToCard(object entity, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var receivePaymentEvent = entity as IReceivePaymentEvent;
            if (receivePaymentEvent.CardId != null)
            {
                var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, receivePaymentEvent.CardId.Value);
                if (card != null &&
                    card.Type == CardType.Customer)
                {
                    var saleOrderRepository = companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>() as ISaleOrderRepository;
                    // Collects the SaleOrderId of each sale-order line. The repository's count of
                    // this customer's open orders among those ids must equal the number of ids, so
                    // with three ids and only two found open for the customer, the rule fails.
                    var referencedSaleOrderIds = receivePaymentEvent.Lines.OfType<IReceivePaymentToSaleOrderLine>().Select(x => x.SaleOrderId).ToArray();
                    var numberOfOpenSaleOrders = saleOrderRepository.GetNumberOfOpenSaleOrders(companyFile, card.Id, referencedSaleOrderIds);
                    if (numberOfOpenSaleOrders != referencedSaleOrderIds.Count())
                    {
                        args.Result.Code = ValidationCodes.ReceivePaymentEventValidationInvalidSaleOrderId;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool LineEventsBelongToCard(object entity, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var receivePaymentEvent = entity as IReceivePaymentEvent;
            if (receivePaymentEvent.CardId != null)
            {
                var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, receivePaymentEvent.CardId.Value);
                if (card != null &&
                    card.Type == CardType.Customer)
                {
                    var saleEventRepository = companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>() as ISaleEventRepository;
                    var referencedSaleEventIds = receivePaymentEvent.Lines.OfType<IReceivePaymentToSaleEventLine>().Select(x => x.SaleEventId).ToArray();
                    // Unlike the sale-order check, ids of zero are left out of the expected count:
                    // for ids 5, 0 and 7 the repository must report exactly 2 sales for this
                    // customer.
                    var customerSaleCount = saleEventRepository.GetSalesByCustomer(companyFile, card.Id, referencedSaleEventIds);
                    //Validates SaleEvents are NOT Temporary Receipts
                    if (customerSaleCount != referencedSaleEventIds.Count(x => x != 0))
                    {
                        args.Result.Code = ValidationCodes.ReceivePaymentEventValidationInvalidSaleId;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool PaymentDetailsBlank(object entity, BusinessRuleArgs args)
        {
            // Only a null PaymentBankingDetails fails; the contents of the details are not checked
            // here.
            if (((IReceivePaymentEvent)entity).PaymentBankingDetails == null)
            {
                args.Result.Code = ValidationCodes.ReceivePaymentEventValidationNoPaymentBankingDetails;
                return false;
            }
            return true;
        }

        public static bool CardNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            // The dirty check on ISAPIReceivePaymentEvent is passed as a delegate, so it runs only
            // if PropertyNotUpdatable invokes it; the property name comes from the static field
            // below.
            return ValidationUtility.PropertyNotUpdatable((IReceivePaymentEvent)businessObject, () => ((ISAPIReceivePaymentEvent)businessObject).IsPropertyDirty(_cardIdPropertyName), args, ValidationCodes.TransferEventValidationInvalidCardIdPropertyUpdate);
        }

        public static bool LinesNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            // Same pattern as CardNotUpdatable, applied to Lines with its own validation code.
            return ValidationUtility.PropertyNotUpdatable((IReceivePaymentEvent)businessObject, () => ((ISAPIReceivePaymentEvent)businessObject).IsPropertyDirty(_linesPropertyName), args, ValidationCodes.TransferEventValidationInvalidLinesPropertyUpdate);
        }

        /// <summary>
        /// Property names are worked out once from expressions selecting Lines and CardId, and
        /// serve as the keys for the dirty checks in the two rules above.
        /// </summary>
        static readonly string _linesPropertyName = ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IReceivePaymentEvent, IList<IReceivePaymentEventLineBase>>(b => b.Lines);
        static readonly string _cardIdPropertyName = ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IReceivePaymentEvent, int?>(b => b.CardId);
        
        public static bool ForeignBankAccountIsInvalid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var receivePaymentEvent = businessObject as IReceivePaymentEvent;
            // Returning true means the rule passes, so a missing entity, account id, card id or
            // lines skips the check.
            if (receivePaymentEvent == null || receivePaymentEvent.AccountId == null || receivePaymentEvent.CardId == null || !receivePaymentEvent.HasLines)
            {
                return true;
            }
            var accountRepository = companyFile.RepositoryFactory.GetRepository<SAPIAccount>() as IAccountRepository;
            // A repository that does not cast to IAccountRepository also lets the rule pass.
            if (accountRepository == null)
            {
                return true;
            }
            var account = accountRepository.GetItemById((IUnitOfWork)dataSession, receivePaymentEvent.AccountId.Value);
            // Passes when the account is unknown, has no foreign currency, or has the event's
            // currency; only a foreign account with a different currency fails. For example,
            // account currency 3 passes against an event currency of 3 but fails against a null
            // event currency.
            if (account == null ||
                account.ForeignCurrencyId == null ||
                account.ForeignCurrencyId == receivePaymentEvent.ForeignCurrencyId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ReceivePaymentValidationInvalidForeignBankAccount;
            return false;
        }
    }
}
