/*
 * Tax-code predicates for lines that carry a TaxCodeId, with the same contract as the other rule
 * classes: return true to pass, or set args.Result.Code and return false. A GST code is composite,
 * so each rule walks its Children ids and loads each child through args.Context.GetObjectById. One
 * rule requires the code and every GST child to exist, one rejects NonTaxable or Collected codes,
 * and one rejects Paid codes. A line without a TaxCodeId passes all three.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class FinanceTaxCodeLineValidation
    {
        /// <summary>
        /// A missing top-level code fails with LineTaxCodeIdNotExists, while a missing GST child
        /// fails with the rule's own ValidationCode. A null line also passes.
        /// </summary>
        public static bool ValidationTaxCodeExists( object businessObject, BusinessRuleArgs args )
        {
            var financeTaxCodeLine = ( ( IFinanceTaxCodeLine ) businessObject );

            if ( financeTaxCodeLine != null )
            {
                if ( financeTaxCodeLine.TaxCodeId.HasValue )
                {
                    // Business Rule: The TaxCodeId must be valid
                    ITaxCode taxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, financeTaxCodeLine.TaxCodeId.Value ) );

                    if ( taxCode == null )
                    {
                        args.Result.Code = ValidationCodes.LineTaxCodeIdNotExists;
                        return ( false );
                    }
                    else
                    {
                        if ( taxCode.CodeType == TaxCodeType.GST )
                        {
                            foreach ( int childTaxCodeId in taxCode.Children )
                            {
                                // Reassigning taxCode inside the loop does not change the
                                // iteration, because foreach read taxCode.Children once before the
                                // loop started.
                                taxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, childTaxCodeId ) );
                                if ( taxCode == null )
                                {
                                    args.Result.Code = args.Rule.ValidationCode;
                                    return ( false );
                                }
                            }
                        }                       
                    }
                }
            }

            return ( true );
        }

        public static bool ValidationTaxCodeType( object businessObject, BusinessRuleArgs args )
        {
            var financeTaxCodeLine = ( ( IFinanceTaxCodeLine ) businessObject );

            if ( financeTaxCodeLine != null )
            {
                if ( financeTaxCodeLine.TaxCodeId.HasValue )
                {
                    // Business Rule: The TaxCodeId must be valid
                    ITaxCode taxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, financeTaxCodeLine.TaxCodeId.Value ) );

                    // An id that loads no tax code passes here; that case belongs to
                    // ValidationTaxCodeExists.
                    if ( taxCode != null )
                    {
                        if ( taxCode.CodeType == TaxCodeType.NonTaxable || taxCode.CodeType == TaxCodeType.Collected)
                        {
                            args.Result.Code = args.Rule.ValidationCode;
                            return ( false );                
                        }
                        // The GST code itself is allowed; only its children are checked against
                        // NonTaxable and Collected.
                        if ( taxCode.CodeType == TaxCodeType.GST  )
                        {
                            foreach ( int childTaxCodeId in taxCode.Children )
                            {
                                ITaxCode childTaxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, childTaxCodeId ) );
                                if ( childTaxCode.CodeType == TaxCodeType.NonTaxable || childTaxCode.CodeType == TaxCodeType.Collected)
                                {
                                    args.Result.Code = args.Rule.ValidationCode;
                                    return ( false );
                                }
                            }
                        }
                    }
                }
            }

            return ( true );
        }

        /// <summary>
        /// Rejects Paid tax codes. A GST code fails if any child is Paid, and a non-GST code fails
        /// if it is Paid itself. Example: GST with children Collected and Paid fails at the Paid
        /// child.
        /// </summary>
        public static bool ValidationPurchaseTaxCodeType( object businessObject, BusinessRuleArgs args )
        {
            var financeTaxCodeLine = ( ( IFinanceTaxCodeLine ) businessObject );

            if ( financeTaxCodeLine.TaxCodeId.HasValue )
            {
                // Business Rule: The TaxCodeId must be valid
                ITaxCode taxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, financeTaxCodeLine.TaxCodeId.Value ) );

                if ( taxCode != null )
                {
                    if ( taxCode.CodeType == TaxCodeType.GST)
                    {
                        foreach ( int childTaxCodeId in taxCode.Children )
                        {
                            // Each child is loaded by id and its CodeType read directly; the first
                            // Paid child ends the loop with a failure.
                            ITaxCode childTaxCode = ( args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, childTaxCodeId ) );
                            if ( childTaxCode.CodeType == TaxCodeType.Paid )
                            {
                                args.Result.Code = args.Rule.ValidationCode;
                                return ( false );
                            }
                        }
                    }
                    else if ( taxCode.CodeType == TaxCodeType.Paid  )
                    {
                        args.Result.Code = args.Rule.ValidationCode;
                        return ( false );
                    }
                }
            }

            return ( true );
        }
    }
}
