using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for the Entities.Setup.CustomerSellingDetails
    /// </summary>
    public static class CustomerSellingDetailsValidation
    {
        #region Price Level Id

        /// <summary>
        /// Validates that the price level  exits
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean PriceLevelIdIsValid(Object businessObject, BusinessRuleArgs args)
        {
            ICustomerSellingDetails customerSellingDetails = (ICustomerSellingDetails)businessObject;

            // A null price level is allowed; only a supplied id must resolve to an existing price
            // level.
            if (customerSellingDetails.PriceLevelId.HasValue)
            {
                if (args.CompanyFile.Application.CreateService<IPriceLevelService>(args.CompanyFile).GetItemById(customerSellingDetails.PriceLevelId.Value) == null)
                {
                    args.Result.Code = ValidationCodes.CustomerSellingDetailsPriceLevelIdIsInvalid;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Sales Person Id

        /// <summary>
        /// Validates that the sales person id exits
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean SalesPersonIdIsValid(Object businessObject, BusinessRuleArgs args)
        {
            ICustomerSellingDetails customerSellingDetails = (ICustomerSellingDetails)businessObject;

            // A null salesperson is allowed; a supplied id must resolve to a card.
            if (customerSellingDetails.SalesPersonId.HasValue)
            {
                ICard card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, customerSellingDetails.SalesPersonId.Value);
                if (card == null)
                {
                    args.Result.Code = ValidationCodes.CustomerSellingDetailsSalespersonIdIsInvalid;
                    return false;
                }

                // Existence alone is not enough: the found card must also pass the card-type rule,
                // whose result and error code are returned as they stand.
                return CommonCardBusinessRules.ValidationCardType(card, args);
            }
            return true;
        }

        #endregion

        #region Sale Comment Id

        /// <summary>
        /// Validates that the sale comment id exits
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean SaleCommentIdIsValid(Object businessObject, BusinessRuleArgs args)
        {
            ICustomerSellingDetails customerSellingDetails = (ICustomerSellingDetails)businessObject;

            // A null comment is allowed; only a supplied id is looked up.
            if (customerSellingDetails.SaleCommentId.HasValue)
            {
                if (args.CompanyFile.Application.CreateService<ICommentService>(args.CompanyFile).GetItemById(customerSellingDetails.SaleCommentId.Value) == null)
                {
                    args.Result.Code = ValidationCodes.CustomerSellingDetailsSaleCommentIdInvalid;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Tax Code Id

        /// <summary>
        /// Validates that the selected tax code is not INP or IMP group or include INP or IMP member group.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean TaxCodeIdNoINPIMP(Object businessObject, BusinessRuleArgs args)
        {
            ICustomerSellingDetails customerSellingDetails = (ICustomerSellingDetails)businessObject;

            //If there is a value, and it is not new, then it MAY be INP/IMP.
            if (customerSellingDetails.TaxCodeId.IsNew() == false)
            {
                ITaxCode taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, customerSellingDetails.TaxCodeId);

                //Ensure it is found.
                if (taxCode != null)
                {
                    switch (taxCode.CodeType)
                    {
                        //Check INP
                        case TaxCodeType.INP:
                            args.Result.Code = ValidationCodes.CodeTypeInP;
                            return false;
                        //Check IMP
                        case TaxCodeType.IMP:
                            args.Result.Code = ValidationCodes.CodeTypeIMP;
                            return false;
                        //Check group, does it contain INP/IMP child?
                        case TaxCodeType.Group:
                            // Only direct children are examined, and each child is loaded by id; a
                            // group nested inside a group is not searched further.
                            foreach (Int32 childTaxCodeId in taxCode.Children)
                            {
                                // The child lookup result is used without a null check, so a child
                                // id with no tax code throws NullReferenceException.
                                switch (args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childTaxCodeId).CodeType)
                                {
                                    case TaxCodeType.IMP:
                                        args.Result.Code = ValidationCodes.CodeTypeIMP;
                                        return false;
                                    case TaxCodeType.INP:
                                        args.Result.Code = ValidationCodes.CodeTypeInP;
                                        return false;
                                }
                            }
                            // Reached only when no child is INP or IMP; other code types fall
                            // through the switch and pass.
                            break;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Freight Tax Code Id

        /// <summary>
        /// Validates that the selected tax code is not INP or IMP group or include INP or IMP member group.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns>true if valid</returns>
        public static Boolean FreightTaxCodeIdNoINPIMP(Object businessObject, BusinessRuleArgs args)
        {
            ICustomerSellingDetails customerSellingDetails = (ICustomerSellingDetails)businessObject;

            //If there is a value, and it is not new, then it MAY be INP/IMP.
            if (customerSellingDetails.FreightTaxCodeId.IsNew() == false)
            {
                ITaxCode taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, customerSellingDetails.FreightTaxCodeId);

                //Ensure it is found.
                if (taxCode != null)
                {
                    switch (taxCode.CodeType)
                    {
                        //Check INP
                        case TaxCodeType.INP:
                            args.Result.Code = ValidationCodes.CodeTypeInPForFreight;
                            return false;
                        //Check IMP
                        case TaxCodeType.IMP:
                            args.Result.Code = ValidationCodes.CodeTypeIMPForFreight;
                            return false;
                        //Check group, does it contain INP/IMP child?
                        case TaxCodeType.Group:
                            foreach (Int32 childTaxCodeId in taxCode.Children)
                            {
                                // As for the sale tax code, a missing child tax code throws rather
                                // than failing validation.
                                switch (args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childTaxCodeId).CodeType)
                                {
                                    case TaxCodeType.IMP:
                                        args.Result.Code = ValidationCodes.CodeTypeIMPForFreight;
                                        return false;
                                    case TaxCodeType.INP:
                                        args.Result.Code = ValidationCodes.CodeTypeInPForFreight;
                                        return false;
                                }
                            }
                            break;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
