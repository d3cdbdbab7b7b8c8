/*
 * Line-level rules for bank feed rule allocations: one raises the no-job warning when the
 * preference asks for it, the other requires a tax code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class BankFeedRuleAllocationValidation
    {
        public static bool ValidationLineJobRequired(object businessObject, BusinessRuleArgs args)
        {
            var ruleAllocation = (IBankFeedRuleAllocation)businessObject;

            // The job check runs only when the preference is on, and a null allocation passes
            // here.
            if (args.Context.Preferences.WarnTransactionNoJobAssigned && ruleAllocation != null)
            {
                // GetValueOrDefault makes a missing JobId and a JobId of 0 both count as no job
                // assigned.
                if (ruleAllocation.JobId.GetValueOrDefault() == 0)
                {
                    args.Result.Code = ValidationCodes.WarnTransactionNoJobAssigned;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationLineTaxCodeRequired(object businessObject, BusinessRuleArgs args)
        {
            var allocation = (IBankFeedRuleAllocation)businessObject;
            // Only a missing TaxCodeId fails; any value that is present, zero included, passes.
            if (!allocation.TaxCodeId.HasValue)
            {
                args.Result.Code = ValidationCodes.LineTaxCodeRequired;
                return false;
            }

            return true;
        }
    }
}
