/*
 * Business-rule callbacks for card register entities: each takes the entity as an object plus
 * BusinessRuleArgs, and on failure it sets args.Result.Code and returns false. CardIdExists checks
 * that the referenced card exists. The two public adjustment rules resolve the Adjustment property
 * name and a cast from the card register to its decimal register. They then pass these to private
 * helpers, which reject a changed adjustment when the register's month ends after the company
 * file's conversion date or last rollover date.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using System;
    using System.Linq.Expressions;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.ValueObjects;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    using ISAPIValidation = VALNEVIK.Huxley.Services.API.Validation;

    public static class CardRegisterValidation
    {
        /// <summary>
        /// Passes a null validation context, so the existence check relies only on the company file
        /// and on the data session cast to IUnitOfWork.
        /// </summary>
        public static bool CardIdExists(object entity, BusinessRuleArgs args)
        {
            var boEntity = (ICardRegister)entity;
            if (!EntityValidation.EntityIdExists<ISAPICard>(args.CompanyFile, (IUnitOfWork)args.DataSession, boEntity.CardId, (ISAPIValidation.IValidationContext)null))
            {
                args.Result.Code = ValidationCodes.CardIdIsInvalid;
                return false;
            }

            return true;
        }

        public static bool AdjustmentAfterConversionMonth(object entity, BusinessRuleArgs args)
        {
            // The property name is read from an expression rather than typed as a literal, and the
            // helper then uses it as the key for IsPropertyDirty.
            var propertyName = ObjectDescriber.GetName<ISAPIDecimalRegister, IMutableAmount>(b => b.Adjustment);
            Func<ISAPICardRegister, ISAPIDecimalRegister> getDecimalRegister = reg => (ISAPIDecimalRegister)reg.Register;

            return ValidateAdjustmentAfterConversionMonth(
                entity, args, ValidationCodes.AdjustmentCannotBeSetAfterConversionMonth, propertyName, getDecimalRegister);
        }

        public static bool AdjustmentAfterRolloverDate(object entity, BusinessRuleArgs args)
        {
            var propertyName = ObjectDescriber.GetName<ISAPIDecimalRegister, IMutableAmount>(b => b.Adjustment);
            Func<ISAPICardRegister, ISAPIDecimalRegister> getDecimalRegister = reg => (ISAPIDecimalRegister)reg.Register;

            return ValidateAdjustmentAfterRolloverDate(
                entity, args, ValidationCodes.AdjustmentCannotBeSetAfterRolloverDate, propertyName, getDecimalRegister);
        }

        /// <summary>
        /// Only an adjustment changed in this edit is checked; a register whose Adjustment is not
        /// dirty passes whatever its date. The register's year and month are turned into that
        /// month's last day, and a day strictly later than the conversion date fails. With a
        /// conversion on 31 March, a March register passes and an April one fails.
        /// </summary>
        private static bool ValidateAdjustmentAfterConversionMonth(object entity, BusinessRuleArgs args, ValidationCodes validationCode, string propertyName, Func<ISAPICardRegister, ISAPIDecimalRegister> getDecimalRegister)
        {
            var cardRegister = (ISAPICardRegister)entity;

            if (getDecimalRegister(cardRegister).IsPropertyDirty(propertyName))
            {
                var registerMonthEndDay = DateUtility.GetMonthEndDay(cardRegister.Year, (int)cardRegister.Month);
                var conversionDate = args.Context.AccountingProperties.ConvertDate;
                // CompareTo greater than zero means strictly later, so a month ending exactly on
                // the conversion date is allowed.
                if (registerMonthEndDay.CompareTo(conversionDate) > 0)
                {
                    args.Result.Code = validationCode;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works like the conversion-month check but compares against the last rollover date; when
        /// no rollover date is set, the rule passes without looking at the register.
        /// </summary>
        private static bool ValidateAdjustmentAfterRolloverDate(object entity, BusinessRuleArgs args, ValidationCodes validationCode, string propertyName, Func<ISAPICardRegister, ISAPIDecimalRegister> getDecimalRegister)
        {
            var cardRegister = (ISAPICardRegister)entity;

            if (args.Context.AccountingProperties.LastRolloverDate.HasValue && getDecimalRegister(cardRegister).IsPropertyDirty(propertyName))
            {
                var registerMonthEndDay = DateUtility.GetMonthEndDay(cardRegister.Year, (int)cardRegister.Month);
                var rolloverDate = args.Context.AccountingProperties.LastRolloverDate.Value;
                if (registerMonthEndDay.CompareTo(rolloverDate) > 0)
                {
                    args.Result.Code = validationCode;
                    return false;
                }
            }

            return true;
        }
    }
}
