/*
 * Checks that a cash payment line template's tax code is not account-linked, either directly or as
 * a child of a tax group. A template with no tax code passes, as does one whose code id resolves
 * to nothing.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class CashPaymentEventLineTemplateValidation
    {
        /// <summary>
        /// Casts the business object and reports AccountLinkedTaxCodeNotValidForLineTemplate at the
        /// first account-linked code found.
        /// </summary>
        public static bool ValidationTaxCodeType(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICashPaymentEventLineTemplateBase)businessObject;

            // Because the cast is direct, this check only guards against a null business object.
            if (boEntity != null)
            {
                if (boEntity.TaxCodeId != null)
                {
                    var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, boEntity.TaxCodeId.Value);
                    if (taxCode != null)
                    {
                        // Report error if account is linked to a non cash account
                        if (taxCode.CodeType == TaxCodeType.AccountLinkedType)
                        {
                            args.Result.Code = ValidationCodes.AccountLinkedTaxCodeNotValidForLineTemplate;
                            return false;
                        }

                        // Report error if account is linked to a group
                        // with children that include non cash account
                        if (taxCode.CodeType == TaxCodeType.TaxGroupType)
                        {
                            // Only the direct children are looked up, one lookup per child id, and
                            // a child that is itself a group is not expanded. A group with
                            // children A and B, where B is account-linked, fails when B is
                            // reached.
                            foreach (var taxCodeId in taxCode.Children)
                            {
                                var childTaxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, taxCodeId);
                                if (childTaxCode.CodeType == TaxCodeType.AccountLinkedType)
                                {
                                    args.Result.Code = ValidationCodes.AccountLinkedTaxCodeNotValidForLineTemplate;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
