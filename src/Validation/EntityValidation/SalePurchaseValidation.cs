/*
 * Requires a category on a sale or purchase transaction when the company preferences track
 * categories and set requiring one to Yes. It exempts two cases: a reversal whose immediate base
 * type is BaseTransferEvent, and an event voucher whose origin is NONERP. Any other transaction
 * without a category fails with MissingCategory.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Utilities.Collection;
using VALNEVIK.Huxley.Core.Utilities.Collections;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Mappings;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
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
using VALNEVIK.Huxley.API.Mappings.SaleOrder;
using VALNEVIK.Huxley.API.Mappings.SalePackage;
using VALNEVIK.Huxley.API.Mappings.PurchaseOrder;
using VALNEVIK.Huxley.API.Mappings.SaleQuote;
using VALNEVIK.Huxley.API.Mappings.PackageQuote;
using VALNEVIK.Huxley.API.Mappings.PackageOrder;

using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.DataAccess.Entities;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.Utilities;
using VALNEVIK.Huxley.Services.Validation.Rules;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validators;
using VALNEVIK.Huxley.Services.Contracts;
using VALNEVIK.Huxley.Services.Validation.PropertyValidation;
using VALNEVIK.Huxley.Services.DataAccess.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    internal class SalePurchaseValidation
    {
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var salePurchase = (ISalePurchase)businessObject;
            var preferences = args.Context.Preferences;

            if (preferences.TrackCategories)
            {
                if (preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Yes)
                {
                    if (salePurchase.CategoryId == null)
                    {
                        // The type test compares the direct base type only, so a class deriving
                        // from BaseTransferEvent through an intermediate class is not exempted
                        // here. The cast to IBaseTransferEvent runs only after that test succeeds.
                        if (salePurchase.GetType().BaseType == typeof(BaseTransferEvent) && ((IBaseTransferEvent)salePurchase).IsReversal)
                        {
                            return true;
                        }

                        // SalePurchase service gets invoices and statements too
                        // these do not need to be checked by this validation.
                        var eventVoucherObject = salePurchase as IEventVoucher;
                        // Objects that are not event vouchers give null from the as-cast and fall
                        // through to the failure.
                        if (eventVoucherObject != null && eventVoucherObject.Origin == VoucherOrigin.NONERP)
                        {
                            return true;
                        }

                        // Reached only when both preferences demand a category, none is set, and
                        // neither exemption applies.
                        args.Result.Code = ValidationCodes.MissingCategory;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
