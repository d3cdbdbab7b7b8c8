/*
 * Rules for contact log entries covering elapsed time, required input and the card the log refers
 * to.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Core.Logging;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ContactLogValidation
    {
        /// <summary>
        /// The limit comes from the rule's single parameter; with a parameter of 60, 59 passes and
        /// 60 fails with LineOutOfRange. If there is not exactly one parameter, or it does not
        /// parse, the limit stays 0, so any elapsed time of 0 or more fails.
        /// </summary>
        public static bool ElapseTimeMaxValue(object businessObject, BusinessRuleArgs args)
        {
            var contactLog = (IContactLog) businessObject;

            var maximumValue = 0;
            if (args.Rule.Parameters.Count() == 1)
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maximumValue);

            if (contactLog.ElapseTime >= maximumValue)
            {
                args.Result.Code = ValidationCodes.LineOutOfRange;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fails with AtLeastOneValueMustBeEntered only when elapsed time is zero, notes and
        /// contact name are empty and no next contact date is set.
        /// </summary>
        public static bool AnyValuesEntered(object businessObject, BusinessRuleArgs args)
        {
            var contactLog = (IContactLog) businessObject;

            if (contactLog.ElapseTime == 0 && contactLog.Notes.Length == 0 && contactLog.ContactName.Length == 0 && !contactLog.NextContactDate.HasValue)
            {
                args.Result.Code = ValidationCodes.AtLeastOneValueMustBeEntered;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the property named by the rule and turns it into an int id, null becoming 0 and
        /// other values parsed from their text; if EntityIdExists for ISAPICard rejects that id,
        /// the rule's own validation code is reported, or KeyPropertyInvalid when that code is the
        /// generic Invalid.
        /// </summary>
        public static bool CardIdExists(object entity, BusinessRuleArgs args)
        {
            object cardId = ValidationFramework.Utilities.GetPropertyValue(entity, args.Rule.PropertyName);
            int idValue = 0;

            if (cardId == null)
                idValue = 0;
            else if (cardId is Int32?)
                idValue = ((int?) cardId).GetValueOrDefault(0);
            else if (cardId is Int32)
                idValue = (int) cardId;
            else
                int.TryParse(cardId.ToString(), out idValue);

            if (!EntityValidation.EntityIdExists<ISAPICard>(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, idValue, null))
            {
                args.Result.Code = args.Rule.ValidationCode == ValidationCodes.Invalid ? ValidationCodes.KeyPropertyInvalid : args.Rule.ValidationCode;
                return false;
            }

            return true;
        }
    }
}
