/*
 * Rules for a receive-payment line applied to a sale event. One rule stops the sale event id from
 * changing, using PropertyNotUpdatable with a dirty check on that property. The other requires the
 * id to exist in the sale event repository within the rule's unit of work. When the sale event is
 * missing, the line's description is passed as the message parameter.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceivePaymentToSaleEventLineValidation
    {
        /// <summary>
        /// The property name is read from the expression once and then reused by every dirty check.
        /// </summary>
        private static readonly string SaleEventIdPropertyName = ObjectDescriber.GetName<IReceivePaymentToSaleEventLine, int>(l => l.SaleEventId);
        public static bool SaleEventIdNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleEventLine)businessObject, () => 
                ((ISAPIReceivePaymentToSaleEventLine)businessObject).IsPropertyDirty(SaleEventIdPropertyName), args, ValidationCodes.SaleEventIdNotUpdatable);
        }

        public static bool SaleEventIdExists(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            // The generic repository for ISAPISaleEvent is cast to ISaleEventRepository, and that
            // cast throws if the factory returns another type.
            var saleEventRepository = (ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>();

            var line = (IReceivePaymentToSaleEventLine)businessObject;
            // SaleEventId is a non-nullable int, so a 0 is passed to ItemExists as it is, rather
            // than being skipped as in EntityIdExistsValidate.
            var currentSaleEventId = line.SaleEventId;
            if (saleEventRepository.ItemExists(uow, currentSaleEventId))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.SaleEventIdExists;
            // The description lets the message identify which line failed.
            args.Result.Parameters = new object[] { line.Description };
            return false;
        }
    }
}
