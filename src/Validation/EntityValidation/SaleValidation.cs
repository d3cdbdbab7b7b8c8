/*
 * Checks that the people a sale refers to exist. The salesperson must be an Employee card, loaded
 * through the card service. The referral source must be found through a referral source service
 * created from the company file. Each rule passes when its id is unset, and sets args.Result.Code
 * before returning false.
 */
using System;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ErrorHandling;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;

using IUnitOfWork = VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.BusinessLayer.API.Core;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core.Helpers;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.OrderQuotes;
    using VALNEVIK.Huxley.Services.API.Util;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Validation;

    using IDbContext = VALNEVIK.Huxley.BusinessLayer.API.Core.IDbContext;

    public static class SaleValidation
    {
        /// <summary>
        /// A set SalesPersonId passes only when the lookup returns a card whose type is Employee. A
        /// missing card or any other type fails with SalespersonDoesNotExist.
        /// </summary>
        public static bool ValidationSalePersonExists(object businessObject, BusinessRuleArgs args)
        {
            var sale = (ISale)businessObject;
            if (sale.SalesPersonId.HasValue)
            {
                var customer = (ICustomer)args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, sale.SalesPersonId.Value);
                if ((customer != null) && (customer.Type == CardType.Employee))
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.SalespersonDoesNotExist;
                return false;
            }

            return true;
        }
        public static bool ValidationReferralSourceExists(object businessObject, BusinessRuleArgs args)
        {
            var context = args.CompanyFile;

            var sale = (ISale)businessObject;
            if (sale.ReferralSourceId.HasValue)
            {
                // A new service is created from the company file on each call, and a null result
                // for the id fails with ReferralSourceDoesNotExist.
                var referringCustomerSVC = context.Application.CreateService<IReferralSourceService>(context);
                var referringCustomer = referringCustomerSVC.GetItemById(sale.ReferralSourceId.Value);
                if (referringCustomer == null)
                {
                    args.Result.Code = ValidationCodes.ReferralSourceDoesNotExist;
                    return false;
                }
            }

            return true;
        }
    }
}
