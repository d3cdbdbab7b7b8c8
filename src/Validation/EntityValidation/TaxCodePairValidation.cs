/*
 * Business-rule predicates that check a pair of tax codes, read from an ITaxCodePair by primary
 * and secondary ids, before the two are combined. Each rule loads both codes through the private
 * getters and passes when either lookup yields null. On failure it writes a ValidationCodes value
 * to args.Result.Code and returns false. HasSameAccount holds the account comparison, keyed on the
 * primary code's type. The consolidated-child rule also loads the full tax code list from a
 * service created on the company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class TaxCodePairValidation
    {
        public static bool TaxCodesMustBothHaveTheSameRate(object businessObject, BusinessRuleArgs args)
        {
            var taxcode1 = GetPrimaryTaxCode(businessObject, args);
            var taxcode2 = GetSecondaryTaxCode(businessObject, args);

            if (taxcode1 != null && taxcode2 != null)
            {
                // Rates must be exactly equal; there is no tolerance.
                if (taxcode1.Rate != taxcode2.Rate)
                {
                    args.Result.Code = ValidationCodes.InvalidTaxRate;
                    return false;
                }
            }

            return true;
        }

        public static bool TaxCodeNotCombinedWithItself(object businessObject, BusinessRuleArgs args)
        {
            var taxcode1 = GetPrimaryTaxCode(businessObject, args);
            var taxcode2 = GetSecondaryTaxCode(businessObject, args);

            if (taxcode1 != null && taxcode2 != null)
            {
                if (taxcode1.Id == taxcode2.Id)
                {
                    args.Result.Code = ValidationCodes.CannotCombineTaxCodeWithItself;
                    return false;
                }
            }

            return true;
        }

        public static bool TaxCodesMustBothNotBeConsolidatedTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var taxcode1 = GetPrimaryTaxCode(businessObject, args);
            var taxcode2 = GetSecondaryTaxCode(businessObject, args);

            if (taxcode1 != null && taxcode2 != null)
            {
                // Fails if either code is consolidated; only two non-consolidated codes pass.
                if (taxcode1.CodeType != TaxCodeType.Consolidated && taxcode2.CodeType != TaxCodeType.Consolidated)
                    return true;

                args.Result.Code = ValidationCodes.CannotCombineConsolidatedTaxCode;
                return false;
            }

            return true;
        }

        public static bool SecondaryTaxCodeMustNotBeChildOfConsolidatedTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var taxcode1 = GetPrimaryTaxCode(businessObject, args);
            var taxcode2 = GetSecondaryTaxCode(businessObject, args);

            if (taxcode1 != null && taxcode2 != null)
            {
                // Despite the variable name, this holds every tax code the service returns;
                // filtering to consolidated codes happens inside the loop.
                var consolidatedTaxCodes = args.CompanyFile.Application.CreateService<ISAPITaxCodeService>(args.CompanyFile).GetAllItems(true);

                foreach (ISAPITaxCode taxcode in consolidatedTaxCodes)
                {
                    if (taxcode.CodeType == TaxCodeType.Consolidated)
                    {
                        // Fails on the first consolidated code whose Children ids include the
                        // secondary id. The primary code is loaded but is not tested against any
                        // children.
                        if (taxcode.Children.Any(consolidatedTaxCodeChildId => consolidatedTaxCodeChildId == taxcode2.Id))
                        {
                            args.Result.Code = ValidationCodes.SecondaryTaxCodeNotChildOfConsolidatedTaxCode;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public static bool TaxCodesMustBothHaveTheSameAccount(object businessObject, BusinessRuleArgs args)
        {
            var taxcode1 = GetPrimaryTaxCode(businessObject, args);
            var taxcode2 = GetSecondaryTaxCode(businessObject, args);

            if (taxcode1 != null && taxcode2 != null)
            {
                // The primary's CodeType alone decides whether the accounts are compared at all.
                if (!HasSameAccount(taxcode1, taxcode2, taxcode1.CodeType))
                {
                    args.Result.Code = ValidationCodes.TaxCodesMustHaveTheSameAccount;
                    return false;
                }
            }

            return true;
        }

        private static bool HasSameAccount(ITaxCode primary, ITaxCode secondary, TaxCodeType type)
        {
            // For a non-consolidated primary, all four fields must match. Example: both codes
            // collect into account 10, but one pays from 11 and the other from 12, so the pair
            // fails. A consolidated primary returns true without any comparison.
            if (type != TaxCodeType.Consolidated)
            {
                return primary.CollectedAccountId == secondary.CollectedAccountId &&
                       primary.PaidAccountId == secondary.PaidAccountId &&
                       primary.LinkedCardId == secondary.LinkedCardId &&
                       primary.Threshold == secondary.Threshold;
            }
            return true;
        }


        /// <summary>
        /// The cast expects businessObject to be an ITaxCodePair; the code is then fetched by id
        /// through the context and data session, just as GetSecondaryTaxCode does for the other id.
        /// </summary>
        private static ITaxCode GetPrimaryTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var taxCodePair = businessObject as ITaxCodePair;
            return args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                taxCodePair.PrimaryTaxCodeId);
        }

        private static ITaxCode GetSecondaryTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var taxCodePair = businessObject as ITaxCodePair;
            return args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                taxCodePair.SecondaryTaxCodeId);
        }
    }
}
