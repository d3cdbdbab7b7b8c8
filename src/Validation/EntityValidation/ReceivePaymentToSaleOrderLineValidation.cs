/*
 * Rules for a receive-payment line applied to a sale order. These mirror the sale-event rules: the
 * sale order id cannot change once set, and the id must name an existing sale order in the rule's
 * unit of work. When the order is missing, the result code is set and the line's description is
 * passed as the message parameter. Existence is tested by loading the order rather than by an
 * exists query.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceivePaymentToSaleOrderLineValidation
    {
        /// <summary>
        /// The property name is read from the expression once and reused by the dirty check.
        /// </summary>
        private static readonly string _saleOrderIdPropertyName = ObjectDescriber.GetName<IReceivePaymentToSaleOrderLine, int>(l => l.SaleOrderId);
        public static bool SaleOrderIdNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleOrderLine)businessObject, () => 
                ((ISAPIReceivePaymentToSaleOrderLine)businessObject).IsPropertyDirty(_saleOrderIdPropertyName), args, ValidationCodes.SaleOrderIdNotUpdatable);
        }

        public static bool SaleOrderIdExists(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var saleOrderRepository = (ISaleOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>();

            var line = (IReceivePaymentToSaleOrderLine)businessObject;
            var currentSaleOrderId = line.SaleOrderId;
            // The whole order is loaded, and a null result counts as not found; a 0 id is looked
            // up as is.
            var saleOrder = saleOrderRepository.GetItemById(uow, currentSaleOrderId);
            if (saleOrder != null)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.SaleOrderIdExists;
            args.Result.Parameters = new object[] { line.Description };
            return false;
        }
    }
}
