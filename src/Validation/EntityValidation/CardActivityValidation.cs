using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{    
    /// <summary>
    /// Caps how far ahead a card activity's year index may be.
    /// </summary>
    public static class CardActivityValidation
    {
        [ApplyToEntity(typeof(CardActivity))]
        public static bool YearIndexMaxValue(object businessObject, BusinessRuleArgs args)
        {
            ICardActivity cardActivity = (ICardActivity)businessObject;

            // to determine whether the YI is a future fiscal year, subtract 1 and compare with the current one
            if ((cardActivity.YearIndex - 1) > args.Context.AccountingProperties.CurrentFiscalYear)
            {
                args.Result.Code = ValidationCodes.Error_1004_YearIndexMaxValue;
                return false;
            }

            return true;
        }
    }
}
