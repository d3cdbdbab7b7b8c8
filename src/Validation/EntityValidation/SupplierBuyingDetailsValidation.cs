/*
 * Business-rule tests for supplier buying details: each takes the object being validated plus
 * BusinessRuleArgs, returns true when the rule passes, and on failure sets args.Result.Code before
 * returning false. The purchase comment test resolves the comment through a comment service
 * created from the company file. The two tax code tests share one shape, looking up the tax code
 * through args.Context and args.DataSession. They reject an LCT code chosen directly, or a TaxCode
 * whose children include an LCT. No state is shared, so the tests can run in any order.
 */
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SupplierBuyingDetailsValidation
    {
        // Business rule tests
        public static bool PurchaseCommentIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var supplierBuyingDetails = (ISupplierBuyingDetails)businessObject;

            // An unset comment id passes; only a set id must resolve to an existing comment.
            if (supplierBuyingDetails.PurchaseCommentId.HasValue)
            {
                var company = args.CompanyFile;

                var commentService = company.Application.CreateService<ICommentService>(company);

                var comment = commentService.GetItemById(supplierBuyingDetails.PurchaseCommentId.Value);

                if (comment is null)
                {
                    args.Result.Code = ValidationCodes.AssociatedPurchaseCommentDeleted;
                    return false;
                }
            }
            return true;
        }

        public static bool TaxCodeIdNoLCT(object businessObject, BusinessRuleArgs args)
        {
            var supplierBuyingDetails = (ISupplierBuyingDetails)businessObject;

            // A new (unsaved) tax code id, or an id that looks up to nothing, skips the check and
            // passes.
            if (!supplierBuyingDetails.TaxCodeId.IsNew() &&
                args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, supplierBuyingDetails.TaxCodeId) 
                    is ITaxCode taxCode)
            {
                switch (taxCode.CodeType)
                {
                    case TaxCodeType.TaxCode:
                        // For a TaxCode, each child id is looked up in turn; the first child of
                        // type LCT fails the rule, and Any stops there.
                        if (taxCode.Children.Any(childId => 
                            args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childId).CodeType == TaxCodeType.LCT))
                        {
                            args.Result.Code = ValidationCodes.CannotSelectLCTTaxCodeForPurchase;
                            return false;
                        }
                        break;
                    // An LCT code chosen directly fails; any other code type falls out of the
                    // switch and passes.
                    case TaxCodeType.LCT:
                        args.Result.Code = ValidationCodes.CannotSelectLCTTaxCodeForPurchase;
                        return false;
                }    
            }
            return true;
        }

        
        public static bool FreightTaxCodeIdNoLCT(object businessObject, BusinessRuleArgs args)
        {
            var supplierBuyingDetails = (ISupplierBuyingDetails)businessObject;

            // Same steps as the purchase tax code test, applied to the freight tax code id, with
            // the freight-specific validation code on failure.
            if (!supplierBuyingDetails.FreightTaxCodeId.IsNew() &&
                args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, supplierBuyingDetails.FreightTaxCodeId)
                    is ITaxCode taxCode)
            {
                switch (taxCode.CodeType)
                {
                    case TaxCodeType.TaxCode:
                        if (taxCode.Children.Any(childId => 
                        args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childId).CodeType == TaxCodeType.LCT))
                        {
                            args.Result.Code = ValidationCodes.CannotSelectLCTTaxCodeForPurchaseFreight;
                            return false;
                        }
                        break;

                    case TaxCodeType.LCT:
                        args.Result.Code = ValidationCodes.CannotSelectLCTTaxCodeForPurchaseFreight;
                        return false;
                }
            }
            return true;
        }
    }
}
