using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class contains validation that the events referenced by Cash Receipt Event bank deposit lines exist
    /// </summary>
    public class CashReceiptEventLineValidation
    {
        /// <summary>
        /// Generic method for cash receipt event line
        /// </summary>
        private static bool ValidationCashReceiptEventBankDepositFromLine<TISAPI>(BusinessRuleArgs args, Func<int> getParentId)
            where TISAPI : class, IAggregateRoot
        {
            // No validation context is passed, so the lookup uses only the company file and data
            // session.
            if (!EntityValidation.EntityIdExists<TISAPI>(
                args.CompanyFile,
                (IUnitOfWork)args.DataSession,
                getParentId(),
                (IValidationContext)null
            ))
            {
                args.Result.Code = ValidationCodes.CRET_BankDepositFromLineInvalidReference;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Cash Receipt Event) - Check if Cash Receipt Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromCashReceiptLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPICashReceiptEvent>(args,
                () => ((ICashReceiptEventBankDepositFromCashReceiptLine)businessObject).CashReceiptEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Build Item Event) - Check if Build Item Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromBuildItemLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIBuildItemEvent>(args,
                () => ((ICashReceiptEventBankDepositFromBuildItemLine)businessObject).BuildItemEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Cash Payment Event) - Check if Cash Payment Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromCashPaymentLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPICashPaymentEvent>(args,
                () => ((ICashReceiptEventBankDepositFromCashPaymentLine)businessObject).CashPaymentEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From General Accounting Event) - Check if General Accounting Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromGeneralAccountingLineExist(object businessObject,
            BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIGeneralAccountingEvent>(args,
                () => ((ICashReceiptEventBankDepositFromGeneralAccountingLine)businessObject).GeneralAccountingEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Inventory Adjustment Event) - Check if Inventory Adjustment Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromInventoryAdjustmentLineExist(object businessObject,
            BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIInventoryAdjustmentEvent>(args,
                () => ((ICashReceiptEventBankDepositFromInventoryAdjustmentLine)businessObject).InventoryAdjustmentEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Pay Bill Event) - Check if Pay Bill Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromPayBillLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIPayBillEvent>(args,
                () => ((ICashReceiptEventBankDepositFromPayBillLine)businessObject).PayBillEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Pay Refund Event) - Check if Pay Refund Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromPayRefundLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIPayRefundEvent>(args,
                () => ((ICashReceiptEventBankDepositFromPayRefundLine)businessObject).PayRefundEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Purchase Event) - Check if Purchase Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromPurchaseLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIPurchaseEvent>(args,
                () => ((ICashReceiptEventBankDepositFromPurchaseLine)businessObject).PurchaseEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Receive Payment Event) - Check if Receive Payment Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromReceivePaymentLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIReceivePaymentEvent>(args,
                () => ((ICashReceiptEventBankDepositFromReceivePaymentLine)businessObject).ReceivePaymentEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Receive Refund Event) - Check if Receive Refund Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromReceiveRefundLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPIReceiveRefundEvent>(args,
                () => ((ICashReceiptEventBankDepositFromReceiveRefundLine)businessObject).ReceiveRefundEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Sale Event) - Check if Sale Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromSaleLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPISaleEvent>(args,
                () => ((ICashReceiptEventBankDepositFromSaleLine)businessObject).SaleEventId);

        /// <summary>
        /// Cash Receipt Event - Bank Deposit Lines (From Transfer Money Event) - Check if Transfer Money Id exists
        /// </summary>
        public static bool ValidationCashReceiptEventBankDepositFromTransferMoneyLineExist(object businessObject, BusinessRuleArgs args)
            => ValidationCashReceiptEventBankDepositFromLine<ISAPITransferMoneyEvent>(args,
                () => ((ICashReceiptEventBankDepositFromTransferMoneyLine)businessObject).TransferMoneyEventId);

    }
}
