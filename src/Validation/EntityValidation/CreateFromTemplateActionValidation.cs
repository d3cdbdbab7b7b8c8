/*
 * Business-rule checks for create-from-template actions. Each takes the object as Object with a
 * BusinessRuleArgs and casts it to ICreateFromTemplateAction. When a rule fails it writes a
 * validation code into args.Result.Code and returns false. StringRequired ties CustomNumber to the
 * UseCustomNumber flag, NotifyUserIdIsValid looks the user up through a user service built from
 * the company file, and TemplateIdIsValid picks the template service to query from the action's
 * runtime type. The methods keep no state between calls, so they can run in any order.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for the Entities.CreateFromTemplateAction
    /// </summary>
    public static class CreateFromTemplateActionValidation
    {
        /// <summary>
        /// Validate that a string is required if UseCustomNumber = true
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Boolean StringRequired(Object businessObject, BusinessRuleArgs args)
        {
            // The explicit cast throws InvalidCastException for any object that is not an
            // ICreateFromTemplateAction, so this rule can only be attached to such objects.
            ICreateFromTemplateAction action = (ICreateFromTemplateAction)businessObject;

            // This is a two-way rule: with custom numbering on, a number must be present, and with
            // it off, a number must be absent. Null and empty string are treated alike in both
            // branches.
            if (action.UseCustomNumber == true)
            {
                if (string.IsNullOrEmpty(action.CustomNumber) == true)
                {
                    // Example: UseCustomNumber true with CustomNumber "" sets StringRequired and
                    // fails.
                    args.Result.Code = ValidationCodes.StringRequired;
                    return false;
                }
            }
            else
            {
                // Example: UseCustomNumber false with CustomNumber "A1" sets StringMustBeNull and
                // fails. With "" or null it passes.
                if (string.IsNullOrEmpty(action.CustomNumber) == false)
                {
                    args.Result.Code = ValidationCodes.StringMustBeNull;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates that the notify user id is valid
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean NotifyUserIdIsValid(Object businessObject, BusinessRuleArgs args)
        {
            ICreateFromTemplateAction action = (ICreateFromTemplateAction)businessObject;

            // A fresh IUserService is created on every call from the company file's application.
            // The rule fails only when GetItemById returns null for NotifyUserId.
            if (args.CompanyFile.Application.CreateService<IUserService>(args.CompanyFile).GetItemById(action.NotifyUserId) == null)
            {
                args.Result.Code = ValidationCodes.CreateFromTemplateUserNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that the template id is valid
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean TemplateIdIsValid(Object businessObject, BusinessRuleArgs args)
        {
            ICreateFromTemplateAction action = (ICreateFromTemplateAction)businessObject;
            // Starts as true, so an action whose runtime type matches none of the branches below
            // passes without any template lookup.
            Boolean found = true;
            
            ////Validate per type.

            //Cash Payment Event
            if (action.GetType() == typeof(CreateCashPaymentEventFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateCashPaymentEventFromTemplateAction))
            {
                // Each branch pairs a Create... action type with its PromptUserToCreate...
                // counterpart, and both query the same template service. The GetType() equality
                // matches exact runtime types only, so a class derived from one of these takes no
                // branch and keeps found as true.
                found = args.Context.ItemExists<ISAPICashPaymentEventTemplateService, ICashPaymentEventTemplate>(args.DataSession, action.TemplateId);
            }
            //Cash Receipt Event
            else if (action.GetType() == typeof(CreateCashReceiptEventFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateCashReceiptEventFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPICashReceiptEventTemplateService, ICashReceiptEventTemplate>(args.DataSession, action.TemplateId);
            }
            //General Accounting Event
            else if (action.GetType() == typeof(CreateGeneralAccountingEventFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateGeneralAccountingEventFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPIGeneralAccountingEventTemplateService, IGeneralAccountingEventTemplate>(args.DataSession, action.TemplateId);
            }
            //Sale Event
            else if (action.GetType() == typeof(CreateSaleEventFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateSaleEventFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPISaleEventTemplateService, ISaleEventTemplate>(args.DataSession, action.TemplateId);
            }
            //Sale Order
            else if (action.GetType() == typeof(CreateSaleOrderFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateSaleOrderFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPISaleOrderTemplateService, ISaleOrderTemplate>(args.DataSession, action.TemplateId);
            }
            //Sale Quote
            else if (action.GetType() == typeof(CreateSaleQuoteFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreateSaleQuoteFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPISaleQuoteTemplateService, ISaleQuoteTemplate>(args.DataSession, action.TemplateId);
            }
            //Purchase Event
            else if (action.GetType() == typeof(CreatePurchaseEventFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreatePurchaseEventFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPIPurchaseEventTemplateService, IPurchaseEventTemplate>(args.DataSession, action.TemplateId);
            }
            //Purchase Order
            else if (action.GetType() == typeof(CreatePurchaseOrderFromTemplateAction)
                || action.GetType() == typeof(PromptUserToCreatePurchaseOrderFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPIPurchaseOrderTemplateService, IPurchaseOrderTemplate>(args.DataSession, action.TemplateId);
            }
            //Purchase Quote
            else if (action.GetType() == typeof(CreatePurchaseQuoteFromTemplateAction) 
                || action.GetType() == typeof(PromptUserToCreatePurchaseQuoteFromTemplateAction))
            {
                found = args.Context.ItemExists<ISAPIPurchaseQuoteTemplateService, IPurchaseQuoteTemplate>(args.DataSession, action.TemplateId);
            }

            // Only a matched branch whose ItemExists lookup returned false reaches this failure.
            if (found == false)
            {
                args.Result.Code = ValidationCodes.CreateFromTemplateInvalidTemplateId;
                return false;
            }
            return true;
        }
    }
}
