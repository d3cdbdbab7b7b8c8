/*
 * Rules for transfer events. They check that a referenced account exists and raise a warning for a
 * zero-amount transaction, with exemptions for historical sales and purchases and for some receive
 * item events. A third rule warns about a duplicate cheque when the preference asks for it.
 * Failures set a code in args.Result and return false.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using System;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using Entities = VALNEVIK.Huxley.API.Entities;

    public static class BaseTransferEventValidation
    {
        public static bool ValidationAccountExists(object businessObject, BusinessRuleArgs args)
        {
            var account = (IBaseTransferEvent)businessObject;

            // A null AccountId or an id of 0 is not looked up and passes.
            if (account.AccountId.HasValue)
            {
                if (account.AccountId.Value != 0)
                {
                    bool exists = args.Context.ItemExists<ISAPIAccountService, IAccount>(args.DataSession, account.AccountId.Value);
                    if (!exists)
                    {
                        args.Result.Code = ValidationCodes.BankAccountDoesNotExist;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool VoidTransactionWarning(object businessObject, BusinessRuleArgs args)
        {
            var bankTransfer = (IBaseTransferEvent)businessObject;
            if (businessObject is Entities.ISaleEvent && ((Entities.ISaleEvent)businessObject).IsHistorical)
                return true;

            if (businessObject is Entities.IPurchaseEvent && ((Entities.IPurchaseEvent)businessObject).IsHistorical)
                return true;

            var receiveItemEvent = businessObject as Entities.IReceiveItemEvent;
            if (receiveItemEvent != null)
            {
                int lineCount = receiveItemEvent.Lines.Count;
                if (lineCount > 0)
                {
                    var uow = (IUnitOfWork)args.DataSession;
                    var companyFile = (ISAPICompanyFile)args.CompanyFile;
                    var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                    // A receive item event passes when every line's item gets false from
                    // IsItemExistIsInventoriedItem. With 3 lines and 3 false answers the count
                    // matches lineCount and the warning is skipped; one true answer falls through
                    // to the amount check.
                    if (receiveItemEvent.Lines.Where(l => !itemRepository.IsItemExistIsInventoriedItem(uow, l.ItemId.Value)).Count() == lineCount)
                        return true;
                }
            }

            // A zero amount returns false with VoidZeroAmountTransactionWarning.
            if (((IBaseTransferEventBase)bankTransfer).Amount.Value == 0)
            {
                args.Result.Code = ValidationCodes.VoidZeroAmountTransactionWarning;
                return false;
            }
            return true;
        }

        public static bool ValidationDuplicateChequeNumber(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = ((ISAPICompanyFile)args.CompanyFile);
            var cashPayment = (ISAPIBaseTransferEvent)businessObject;
            var cashPaymentRepo = (ICashPaymentEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEvent>();
            // This rule opens and disposes its own summary data session instead of using
            // args.DataSession; because of the && order, the repository is queried only when the
            // WarnDuplicateCheque preference is on.
            using (var uow = (IUnitOfWork)companyFile.GetSummaryDataSession(true))
            {
                if (args.Context.Preferences.WarnDuplicateCheque && cashPaymentRepo.IsDuplicateChequeExists(uow, cashPayment))
                {
                    args.Result.Code = ValidationCodes.DuplicateCheque;
                    // The event's EventId is passed as the result parameter for the
                    // duplicate-cheque message.
                    args.Result.Parameters = new object[] { cashPayment.EventId };
                    return false;
                }
            }
            return true;
        }
    }
}
