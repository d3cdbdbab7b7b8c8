/*
 * Checks an item history line's period and year against the accounting properties held in the
 * validation context.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemHistoryLineValidation
    {
        public static bool ValidateHistoryPeriod(object businessObject, BusinessRuleArgs args)
        {
            var ItemHistoryLine = (IItemHistoryLine) businessObject;

            // The valid range is 1 to NumberPeriods inclusive; with 12 periods, 1 and 12 pass
            // while 0 and 13 fail.
            if ((ItemHistoryLine.HistoryPeriod < 1 || ItemHistoryLine.HistoryPeriod > args.Context.AccountingProperties.NumberPeriods))
            {
                args.Result.Code = ValidationCodes.HistoryPeriodInvalid;
                return false;
            }

            return true;
        }

        public static bool ValidateHistoryYear(object businessObject, BusinessRuleArgs args)
        {
            // The year of ConvertDate is the earliest allowed, so a line in that same year passes
            // and any earlier year fails.
            int minHistoryYear = args.Context.AccountingProperties.ConvertDate.Year;
            var ItemHistoryLine = (IItemHistoryLine)businessObject;

            if (ItemHistoryLine.HistoryYear < minHistoryYear)
            {
                args.Result.Code = ValidationCodes.HistoryYearInvalid;
                return false;
            }
            return true;
        }
    }
}
