/*
 * Validation rule callbacks for BAS link options. Each method casts the business object to
 * IBASLinkOptions and first decides from the GST, PAYG or FBT settings whether the field applies.
 * If it does, the method compares the field with bounds taken from the rule's parameter list:
 * parameter 0 is the minimum and parameter 1 the maximum. On a failed check it writes a specific
 * code into args.Result and returns false. When the field does not apply, or lies within bounds,
 * it returns true. The bounds are parsed from strings on every call, so a missing parameter throws
 * from ElementAt and non-numeric text throws from Parse.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class BASLinkOptionsValidation
    {
        public static bool ValidateGSTFreeSalesRate(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            // The GST-free sales rate is bounded only when GST is reported, the GST calculation
            // method is used and the simplified accounting method is on; in every other
            // combination any value passes.
            if (basLinkOptions.GSTReportingFreq != BASGSTReportinFreq.NoGST &&
                basLinkOptions.GSTCalcMethod == BASCalcMethod.GST &&
                basLinkOptions.IsSimplifiedAccountingMethod)
            {
                // Both comparisons are strict, so the bounds themselves are allowed. With
                // parameters "0" and "100", a rate of -1 gives the too-small code, 101 gives the
                // too-big code, and 0 or 100 passes; double.Parse reads the text with the current
                // culture's number format.
                if (basLinkOptions.GSTFreeSalesRate < double.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsGSTFreeSalesRateTooSmall;
                    return false;
                }
                if (basLinkOptions.GSTFreeSalesRate > double.Parse(args.Rule.Parameters.ElementAt(1).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsGSTFreeSalesRateTooBig;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateGSTFreePurchasesRate(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            // The GST-free purchases rate uses the same gating and the same parameter positions as
            // the sales rate, but reports its own pair of codes.
            if (basLinkOptions.GSTReportingFreq != BASGSTReportinFreq.NoGST &&
                basLinkOptions.GSTCalcMethod == BASCalcMethod.GST &&
                basLinkOptions.IsSimplifiedAccountingMethod)
            {
                if (basLinkOptions.GSTFreePurchasesRate < double.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsGSTFreesPurchasesRateTooSmall;
                    return false;
                }
                if (basLinkOptions.GSTFreePurchasesRate > double.Parse(args.Rule.Parameters.ElementAt(1).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsGSTFreesPurchasesRateTooBig;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidatePAYGInstalmentRate(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            // The PAYG rate is bounded only when PAYG instalments are reported and the Rate option
            // is chosen; under the Amount option ValidatePAYGInstalmentAmount applies instead, so
            // the two rules never both enforce bounds on the same options.
            if (basLinkOptions.PAYGInstallmentRepFreq != BASPAYGInstallmentRepFreq.NoPAYGInstallment &&
                basLinkOptions.PAYGInstalmentOption == BASPAYGInstalmentOption.Rate)
            {
                if (basLinkOptions.PAYGInstalmentRate < double.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsPAYGInstalmentRateTooSmall;
                    return false;
                }
                if (basLinkOptions.PAYGInstalmentRate > double.Parse(args.Rule.Parameters.ElementAt(1).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsPAYGInstalmentRateTooBig;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateGSTInstalmentAmount(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            // This applies only to annual GST reporting with quarterly instalments, and only a
            // minimum (parameter 0) is enforced, so an amount of any size above it passes.
            if (basLinkOptions.GSTReportingFreq == BASGSTReportinFreq.Annually &&
                basLinkOptions.GSTOption == BASGSTOption.YearlyWithQuarterlyInstallment)
            {
                // Amounts are decimal while rates are double, so the bound is parsed with
                // decimal.Parse to compare without a floating-point conversion.
                if (basLinkOptions.GSTInstalmentAmount < decimal.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsGSTInstalmentAmountTooSmall;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidatePAYGInstalmentAmount(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            if (basLinkOptions.PAYGInstallmentRepFreq != BASPAYGInstallmentRepFreq.NoPAYGInstallment &&
                basLinkOptions.PAYGInstalmentOption == BASPAYGInstalmentOption.Amount)
            {
                if (basLinkOptions.PAYGInstalmentAmount < decimal.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsPAYGInstalmentAmountTooSmall;
                    return false;
                }
                if (basLinkOptions.PAYGInstalmentAmount > decimal.Parse(args.Rule.Parameters.ElementAt(1).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsPAYGInstalmentAmountTooBig;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateFBTInstalmentAmount(object businessObject, BusinessRuleArgs args)
        {
            var basLinkOptions = (IBASLinkOptions)businessObject;
            // The FBT instalment amount is bounded whenever FBT obligations exist, with no
            // dependence on any reporting frequency.
            if (basLinkOptions.HasFBTObligations)
            {
                if (basLinkOptions.FBTInstalmentAmount < decimal.Parse(args.Rule.Parameters.ElementAt(0).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsFBTInstalmentAmountTooSmall;
                    return false;
                }
                if (basLinkOptions.FBTInstalmentAmount > decimal.Parse(args.Rule.Parameters.ElementAt(1).Value))
                {
                    args.Result.Code = ValidationCodes.BASLinkOptionsFBTInstalmentAmountTooBig;
                    return false;
                }
            }
            return true;
        }
    }
}
