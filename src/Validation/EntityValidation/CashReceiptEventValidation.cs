/*
 * Business rules for a cash receipt event. One rule limits the event to at most one line carrying
 * a Luxury Car Tax code, whether set directly or as a child of a superset code. Tax codes are
 * loaded through args.Context. The other rule rejects any change to the 13-period flag.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class CashReceiptEventValidation
    {
        /// <summary>
        /// Check that no more than one line has a Luxury Car Tax code attached to it.
        /// </summary>
        public static bool ValidationOnlyOneLCTEventLines(object businessObject, BusinessRuleArgs args)
        {
            // Sets the failure code here; the helper only counts lines.
            if (!AllowOneLCTReceiptLine(businessObject, args))
            {
              
                args.Result.Code = ValidationCodes.CRE_OnlyOneLCTEvent;
                return false;
            }
            return true;
        }

        private static bool AllowOneLCTReceiptLine(object businessObject, BusinessRuleArgs args)
        {
            var cashEventReceipt = (ICashReceiptEvent)businessObject;
            var lctLines = 0;

            // Lines without a tax transaction are skipped.
            foreach (var line in cashEventReceipt.Lines)
            {
                if (line.TaxTransaction != null)
                {
                    var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, line.TaxTransaction.TaxCodeId);
                    if (LineContainsTaxCodeType(args,taxCode, TaxCodeType.LuxuryCarTax))
                    {
                        lctLines ++;
                    }
                }
            }

            // For example, 0 or 1 LCT lines pass and 2 fail.
            return lctLines <= 1;
        }


        /// <summary>
        /// A missing code never matches. A superset matches if any direct child has the wanted
        /// type; only one level of children is searched.
        /// </summary>
        private static bool LineContainsTaxCodeType(BusinessRuleArgs args,ITaxCode taxCode,  TaxCodeType taxCodeType)
        {
            if (taxCode == null)
            {
                return false;
            }
            
            if (taxCode.CodeType == taxCodeType)
            {
                return true;
            }
            else
            {
                if (taxCode.CodeType == TaxCodeType.Superset)
                {
                    foreach (var childTaxCodeId in taxCode.Children)
                    {
                        // A child id that does not resolve is skipped.
                        var childTaxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childTaxCodeId);
                        if (childTaxCode != null && childTaxCode.CodeType == taxCodeType)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool ValidationDateOccurredIs13PeriodChanged(object businessObject, BusinessRuleArgs args)
        {
            var property = ObjectDescriber.GetName((ICashReceiptEvent b) => b.DateOccurredIs13Period);
            // Fails whenever the flag is marked dirty, whatever its new value.
            if (((ISAPICashReceiptEvent)businessObject).IsPropertyDirty(property))
            {
                args.Result.Code = ValidationCodes.CE_13PeriodChanged;
                return false;
            }
            return true;
        }
    }
}
