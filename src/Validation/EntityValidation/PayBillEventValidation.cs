/*
 * Business rules for paying supplier bills. The card must be a supplier that has purchases or
 * purchase orders, and a foreign-currency bank account must match the payment currency. A payment
 * from the tax super fund default account needs a statement number in Text01, the lines and card
 * are guarded against change, and Text01 goes through the ATO EFT code check. The property names
 * for the two change guards are read once from lambda expressions into static fields, and those
 * rules pass a dirty check to ValidationUtility.PropertyNotUpdatable.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using System.Linq.Expressions;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.Reflection;
using ICardRepository = VALNEVIK.Huxley.BusinessLayer.API.Repositories.ICardRepository;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validation methods for SAPIPayBillEvents.
    /// </summary>
    public static class PayBillEventValidation
    {
        /// <summary>
        /// Names of the Lines and CardId properties, resolved once from expressions so they can be
        /// given to IsPropertyDirty as strings.
        /// </summary>
        private static readonly string _payBillLinesName = ObjectDescriber.GetName<IPayBillEvent, IList<IPayBillEventLineBase>>(b => b.Lines);
        private static readonly string _payBillCardIdName = ObjectDescriber.GetName<IPayBillEvent, int?>(b => b.CardId);

        /// <summary>
        /// A missing CardId fails with the same code as a card of the wrong type. If the repository
        /// does not cast to ICardRepository, the type check is skipped and the rule passes.
        /// </summary>
        public static bool CardIsSupplier(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var ds = (IUnitOfWork)args.DataSession;

            var transEvent = businessObject as IPayBillEvent;
            if (transEvent != null)
            {
                if (transEvent.CardId == null)
                {
                    args.Result.Code = ValidationCodes.CardMustBeSupplierToBill;
                    return false;
                }

                var repo = companyFile.RepositoryFactory.GetRepository<ISAPICard>() as ICardRepository;
                if (repo != null)
                {
                    if (!repo.CardIsType(ds, transEvent.CardId.Value, CardType.Supplier))
                    {
                        args.Result.Code = ValidationCodes.CardMustBeSupplierToBill;
                        return false;
                    }

                }
            }
            return true;
        }

        public static bool CardHasPurchases(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var ds = (IUnitOfWork)args.DataSession;

            // Casts to IBaseTransferEvent, so the card is read through the base transfer event
            // interface.
            var transEvent = (IBaseTransferEvent)businessObject;
            // If BaseTransferEvent.CardID is not written yet,
            // we can't check if the supplier has purchases to pay.
            if (transEvent.CardId != null)
            {
                int supplierID = transEvent.CardId.Value;
                var purchaseRepo = companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>()
                                        as IPurchaseEventRepository;
                var purchaseOrderRepo = companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>()
                                        as IPurchaseOrderRepository;

                // Fails only when the supplier has neither purchases nor purchase orders. For
                // example, zero purchases and one purchase order passes.
                if ((purchaseRepo.GetPurchasesByCardIdCount(ds, supplierID) == 0)
                 && (purchaseOrderRepo.GetPurchaseOrdersByCardCount(ds, supplierID) == 0))
                {
                    args.Result.Code = ValidationCodes.PayBillMustHaveUnpaidBills;
                    return false;
                }
            }
            return true;
        }

        public static bool ForeignBankAccountIsInvalid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var ds = (IUnitOfWork)args.DataSession;

            //if bank account has a foreign currency that differs from the payment's currency.
            var transEvent = businessObject as IPayBillEvent;
            // Needs an account, a card and at least one line; without any of these the rule
            // passes.
            if (transEvent != null && transEvent.AccountId != null && transEvent.CardId != null && transEvent.HasLines)
            {
                var accountRepository = companyFile.RepositoryFactory.GetRepository<ISAPIAccount>() as IAccountRepository;

                if (accountRepository != null)
                {
                    var item = accountRepository.GetItemById(ds, (int)transEvent.AccountId);
                    // Passes when the account cannot be loaded, has no foreign currency, or uses
                    // the payment's ForeignCurrencyId. Only a foreign-currency account in a
                    // different currency fails.
                    if (item == null || item.ForeignCurrencyId == null || item.ForeignCurrencyId == transEvent.ForeignCurrencyId)
                        return true;

                    args.Result.Code = ValidationCodes.PayBillForeignBankAccountIsInvalid;
                    return false;
                }
            }
            return true;
        }


        public static bool ValidationStatementProvided(object businessObject, BusinessRuleArgs args)
        {
            var transEvent = (IPayBillEvent)businessObject;
            // SingleOrDefault yields null when no TaxSuperFund default account is set, and the
            // rule then passes. It throws if more than one such default account exists.
            var defaultAccount =
                args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.TaxSuperFund)
                .SingleOrDefault();

            // Paying from the tax super fund account needs a non-empty Text01.
            if (defaultAccount != null
                && transEvent.AccountId == defaultAccount.AccountId
                && string.IsNullOrEmpty(transEvent.Text01))
            {
                args.Result.Code = ValidationCodes.AtoPayBillMustHaveStmtNo;
                return false;
            }
            return true;
        }

        public static bool LinesNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            // Gives the utility a delegate that reports whether Lines is dirty, with
            // PayBillCannotChangeLines as the failure code. The utility's result is returned
            // unchanged.
            return ValidationUtility.PropertyNotUpdatable<IPayBillEvent>(
                (IPayBillEvent)businessObject,
                () => ((ISAPIPayBillEvent)businessObject).IsPropertyDirty(_payBillLinesName),
                args, ValidationCodes.PayBillCannotChangeLines);
        }

        public static bool CardIdNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            // Same pattern for CardId, with PayBillCannotChangeSupplier as the code.
            return ValidationUtility.PropertyNotUpdatable<IPayBillEvent>(
                (IPayBillEvent)businessObject,
                () => ((ISAPIPayBillEvent)businessObject).IsPropertyDirty(_payBillCardIdName),
                args, ValidationCodes.PayBillCannotChangeSupplier);
        }

        public static bool ValidationAtoEFTCode(object businessObject, BusinessRuleArgs args)
        {
            var transEvent = (IPayBillEvent)businessObject;

            // Passes Text01, the card and the account to the shared ATO EFT code check, with
            // BillAtoEftCodeInvalid as the code to use, and returns its result unchanged.
            return AtoEftCodeValidation.IsAtoEftCodeValid(
                transEvent.Text01, transEvent.CardId, transEvent.AccountId, args, ValidationCodes.BillAtoEftCodeInvalid);
        }
    }
}
