using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class TaxableLineValidation
    {
        #region Business Rules that can be used in XML

        /// <summary>
        /// Passes when there is no line or no tax transaction. Fails when the tax code cannot be
        /// found, or when a TaxCode has a child in its calculation collection that is null.
        /// </summary>
        public static bool ValidationTaxCodeExists(object businessObject, BusinessRuleArgs args)
        {
            // The as-cast yields null if the data session is not an IUnitOfWork, and that null is
            // passed to the lookup.
            var unitOfWork = args.DataSession as IUnitOfWork;
            var taxableLine = (ITaxableLine)businessObject;

            //If there is no line, then return true
            if (taxableLine == null)
            {
                return true;
            }

            //If there is no taxtransaction, then return true
            if (taxableLine.TaxTransaction == null)
            {
                return true;
            }

            var taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(unitOfWork,
                taxableLine.TaxTransaction.TaxCodeId);

            //If there is no taxcode, then return false
            if (taxCode == null)
            {
                args.Result.Code = args.Rule.ValidationCode;
                return false;
            }

            //As we are allowing TaxCodes as well as LCT now, we need to go through all nested levels to determine nothing final is NULL
            if (taxCode.CodeType == TaxCodeType.TaxCode)
            {
                // Cast keeps null entries, so a null in the collection becomes a null ITaxCode and
                // fails the rule. Only direct children are examined, not deeper levels.
                if (taxCode.ChildrenCalculationCollection.Cast<ITaxCode>().Any(childTaxCode => childTaxCode == null))
                {
                    args.Result.Code = args.Rule.ValidationCode;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects ItemTax and FreightTax codes on a line, whether used directly or as a direct
        /// child of a TaxCode. A tax code that cannot be found passes here and is left to
        /// ValidationTaxCodeExists.
        /// </summary>
        public static bool ValidationTaxCodeType(object businessObject, BusinessRuleArgs args)
        {
            var unitOfWork = args.DataSession as IUnitOfWork;
            var taxableLine = (ITaxableLine) businessObject;

            //If there is no line, then return true
            if (taxableLine != null)
            {
                //If there is no taxtransaction, then return true
                if (taxableLine.TaxTransaction != null)
                {
                    var taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(
                        unitOfWork, taxableLine.TaxTransaction.TaxCodeId);

                    //If there is a taxcode, then check the taxcodetype against invalid types
                    if (taxCode != null)
                    {
                        if (taxCode.CodeType == TaxCodeType.ItemTax || taxCode.CodeType == TaxCodeType.FreightTax)
                        {
                            args.Result.Code = args.Rule.ValidationCode;
                            return false;
                        }

                        //As we are allowing TaxCodes as well as LCT now, we need to check the children against invalid types too
                        if (taxCode.CodeType == TaxCodeType.TaxCode)
                        {
                            // Children are dereferenced without a null check.
                            // ValidationTaxCodeExists is the rule that reports null children.
                            foreach (var childTaxCode in taxCode.ChildrenCalculationCollection.Cast<ITaxCode>())
                            {
                                if (childTaxCode.CodeType == TaxCodeType.ItemTax || childTaxCode.CodeType == TaxCodeType.FreightTax)
                                {
                                    args.Result.Code = args.Rule.ValidationCode;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Purchase lines may not use an LCT code, either directly or as a direct child of a
        /// TaxCode. Unlike the rules above, this one passes args.DataSession to the lookup without
        /// casting it.
        /// </summary>
        public static bool ValidationPurchaseTaxCodeType(object businessObject, BusinessRuleArgs args)
        {
            var taxableLine = (ITaxableLine)businessObject;

            //If there is no line, then return true
            if (taxableLine != null)
            {
                //If there is no taxtransaction, then return true
                if (taxableLine.TaxTransaction != null)
                {
                    var taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(
                        args.DataSession, taxableLine.TaxTransaction.TaxCodeId);

                    //If there is a taxcode, then check the taxcodetype against invalid types
                    if (taxCode != null)
                    {
                        // Code types other than TaxCode and LCT pass.
                        switch (taxCode.CodeType)
                        {
                            case TaxCodeType.TaxCode:
                                //We also need to check all children of this, incase it's for a group.
                                foreach (var childTaxCode in taxCode.ChildrenCalculationCollection.Cast<ITaxCode>())
                                {
                                    if (childTaxCode.CodeType == TaxCodeType.LCT)
                                    {
                                        args.Result.Code = args.Rule.ValidationCode;
                                        return false;
                                    }
                                }

                                break;
                            case TaxCodeType.LCT:
                                args.Result.Code = args.Rule.ValidationCode;
                                return false;
                        }
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
