using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Payment methods must have unique descriptions, and neither the description nor the type can
    /// change once a card, a company default or a transaction refers to the method.
    /// </summary>
    public static class PaymentMethodValidation
    {

        #region Test Payment Method Description

        /// <summary>
        /// Prohibits updating of PaymentMethod Description if the PaymentMethod is already used on existing transactions, settings, and/or cards.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Boolean ValidatePaymentMethodDescriptionIsUsed(Object businessObject, BusinessRuleArgs e)
        {
            // A new method, or one whose description equals its tracked value, passes without any
            // usage query.
            bool toReturn = true;
            ISAPIPaymentMethod paymentMethod = (ISAPIPaymentMethod)businessObject;

            // Only validate if PaymentMethod is not new, and the Description has changed.
            if (!paymentMethod.Id.IsNew() &&
                paymentMethod.Description.CompareTo((string)paymentMethod.TrackedDescription) != 0)
            {
                // Validate existing dependancies on this payment method.
                if (IsPaymentMethodUsed(e.CompanyFile, e.DataSession, paymentMethod.Id))
                {
                    e.Result.Code = ValidationCodes.PaymentMethodDescriptionAlreadyUsed;
                    toReturn = false;
                }
            }

            return toReturn;
        }

        #endregion

        #region Test Payment Method Type

        /// <summary>
        /// Prevents updating of Payment Method type if the Payment Method is already used on existing transactions, settings, and/or cards.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Boolean ValidatePaymentMethodTypeIsUsed(Object businessObject, BusinessRuleArgs e)
        {
            // Same guard as the description rule but on Type, so renaming and retyping are blocked
            // by the same usage checks.
            bool toReturn = true;
            ISAPIPaymentMethod paymentMethod = (ISAPIPaymentMethod)businessObject;

            // Only validate if PaymentMethod is not new, and the PaymentType has changed.
            if (!paymentMethod.Id.IsNew() &&
                paymentMethod.Type != (PaymentType)paymentMethod.TrackedType)
            {
                if (IsPaymentMethodUsed(e.CompanyFile, e.DataSession, paymentMethod.Id))
                {
                    e.Result.Code = ValidationCodes.PaymentMethodTypeAlreadyUsed;
                    toReturn = false;
                }
            }

            return toReturn;
        }
        #endregion

        #region Test Duplicate Payment Method Description

        /// <summary>
        /// Prevent creation of dupliactes
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Boolean ValidatePaymentMethodDescriptionIsUnique(Object businessObject, BusinessRuleArgs e)
        {
            // The lookup runs in the current data session; a match with the same Id is the record
            // being saved.
            IPaymentMethod paymentMethod = (IPaymentMethod)businessObject;

            //make sure we are not creating duplicate payment
            // Please note that this check is done at session level, so if the user introduces in the same session two 
            // payment methods with same name, the check will not be done for the each other.
            // Though after the save this will be validated.
            var existingPaymentMethod = e
               .CompanyFile
               .Application
               .CreateService<ISAPIPaymentMethodService>(e.CompanyFile)
               .GetPaymentMethodByDescription(e.DataSession, paymentMethod.Description);

            if (existingPaymentMethod != null && existingPaymentMethod.Id != paymentMethod.Id)
            {
                // Shares its code with the rename block, so callers see one code for both a clash
                // and a blocked rename.
                e.Result.Code = ValidationCodes.PaymentMethodDescriptionAlreadyUsed;
                return false;

            }
            return true;

        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Checks run from cheapest to widest and stop at the first hit; any single use blocks the
        /// change.
        /// </summary>
        private static bool IsPaymentMethodUsed(ICompanyFile companyFile, IDataSession ds, int paymentMethodId)
        {
            if (IsPaymentMethodUsedByCard(companyFile, ds, paymentMethodId))
            {
                return true;
            }
            if (IsPaymentMethodUsedAsDefault(companyFile, ds, paymentMethodId))
            {
                return true;
            }
            if (IsPaymentMethodUsedByTransaction(companyFile, ds, paymentMethodId))
            {
                return true;
            }

            return false;
        }
        private static bool IsPaymentMethodUsedByCard(ICompanyFile companyFile, IDataSession ds, int paymentMethodId)
        {

            // When the created service does not implement ISAPICardService, the card check reports
            // unused instead of failing.
            var cardService = companyFile.Application.CreateService<ICardService>(companyFile) as ISAPICardService;
            return cardService != null
                && cardService.GetCardByPaymentMethodId(ds, paymentMethodId).Count() > 0;

        }

        private static bool IsPaymentMethodUsedAsDefault(ICompanyFile companyFile, IDataSession ds, int paymentMethodId)
        {
            var companySettingsService = companyFile.Application.CreateService<ICompanySettingsService>(companyFile);
            IIntCompanySettings settings = (IIntCompanySettings)companySettingsService.GetSettings();
            // Either the customer default or the supplier default pointing at this Id counts as
            // use; an unset default never matches.
            if ((settings.DefaultCustomerPaymentMethodRecordId.HasValue &&
                settings.DefaultCustomerPaymentMethodRecordId == paymentMethodId)
                || (settings.DefaultSupplierPaymentMethodRecordId.HasValue &&
                    settings.DefaultSupplierPaymentMethodRecordId == paymentMethodId))
            {
                return true;
            }

            return false;
        }

        private static bool IsPaymentMethodUsedByTransaction(ICompanyFile companyFile, IDataSession ds, int paymentMethodId)
        {
            // Cash receipts are checked first, then receive-payment events. A service that does
            // not cast to the SAPI interface is skipped as unused.
            var cashReceiptEventService = companyFile.Application.CreateService<ICashReceiptService>(companyFile) as ISAPICashReceiptEventService;
            if (cashReceiptEventService != null && cashReceiptEventService.GetCashReceiptEventByPaymentMethodId(ds, paymentMethodId).Count() > 0)
            {
                return true;
            }

            var receivePaymentService = companyFile.Application.CreateService<IReceivePaymentEventService>(companyFile) as ISAPIReceivePaymentEventService;
            if (receivePaymentService != null && receivePaymentService.HasEventsReferencePaymentMethodId(ds, paymentMethodId))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
