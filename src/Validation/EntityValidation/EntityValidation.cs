/*
 * Checks whether an entity with a given integer id exists, by one of three routes: a service
 * created from the company file, the validation context, or the entity's repository from the
 * company file's repository factory. EntityIdExistsValidate is the business-rule form. It reads
 * the property named by the rule, turns the value into an int and uses the repository route. On
 * failure it sets a result code and returns false. The repository route can also record its answer
 * in a validation context when one is passed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Fluent;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Core.Extensions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    internal static class EntityValidation
    {
        /// <summary>
        /// A new service is created on every call and cast to IBusinessObjectServiceBase, so a
        /// TService whose service does not implement that interface throws InvalidCastException
        /// here.
        /// </summary>
        internal static bool EntityIdExists<TService>(ICompanyFile companyFile, int id) where TService : IService
        {
            var service = companyFile.Application.CreateService<TService>(companyFile);
            return ((IBusinessObjectServiceBase)service).ItemExists(id);
        }

        /// <summary>
        /// The lookup is left entirely to the context, which also receives the unit of work.
        /// </summary>
        internal static bool EntityIdExists<TEntityService, TEntity>(IValidationContext context, IUnitOfWork uow, int id)
            where TEntityService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot
        {
            return context.ItemExists<TEntityService, TEntity>(uow, id);
        }

        /// <summary>
        /// The context is optional; without it the answer is only returned and nothing is recorded.
        /// </summary>
        internal static bool EntityIdExists<TEntity>(ICompanyFile companyFile, IUnitOfWork uow, int id, IValidationContext context = null)
           where TEntity : class, IAggregateRoot
        {
            // The company file must also be an ISAPICompanyFile, or the cast throws.
            var repository = ((ISAPICompanyFile)companyFile).RepositoryFactory.GetRepository<TEntity>();

            var result = repository.ItemExists(uow, id);
            
            context?.InjectObjectExistsIntoContext<TEntity>(id, result);


            return result;
        }

        internal static bool EntityIdExistsValidate<TEntity>(object businessObject, BusinessRuleArgs e) where TEntity : class, IAggregateRoot
        {
            var id = ValidationFramework.Utilities.GetPropertyValue(businessObject, e.Rule.PropertyName);

            // Conversion: null gives 0, a boxed int (which is also what a boxed int? with a value
            // becomes) is taken as is, and anything else is parsed from its string form, so "42"
            // gives 42, while an unparsable value leaves intId at 0 because TryParse sets it to 0
            // on failure.
            var intId = 0;
            if (id == null)
            {
                intId = 0;
            }
            else if (id is int?)
            {
                intId = ((int?)id).GetValueOrDefault();
            }
            else if (id is int)
            {
                intId = (int)id;
            }
            else if (!int.TryParse(id.ToString(), out intId))
            {
                // if n/a (or undefined) then don't validate and return no error just yet..
            }

            // Zero means no id was supplied, so the rule passes without a lookup.
            if (intId != 0)
            {
                // No context is passed, so nothing is recorded; a DataSession that is not an
                // IUnitOfWork arrives as null.
                if (!EntityValidation.EntityIdExists<TEntity>(e.CompanyFile, e.DataSession as IUnitOfWork, intId))
                {
                    // if int id is supplied then check if exists for given company file..
                    e.Result.Code = SetResultCode(e.Rule.ValidationCode, ValidationCodes.EntityIdDoesNotExist);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A nonzero code on the rule overrides the default; for example, a rule with code 0
        /// reports EntityIdDoesNotExist.
        /// </summary>
        private static ValidationCodes SetResultCode(ValidationCodes newCode, ValidationCodes orginalCode)
        {
            return newCode != 0 ? newCode : orginalCode;
        }
    }
}
