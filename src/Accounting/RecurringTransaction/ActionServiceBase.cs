using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// An ActionServiceBase.
    /// </summary>
    /// <typeparam name="TAggregateRoot">The <see cref="IAction"/> aggregate.</typeparam>
    /// <typeparam name="TINT">the <see cref="ISAPIAction"/> interface</typeparam>
    public abstract partial class ActionServiceBase<TAggregateRoot, TINT> : BusinessObjectService<TAggregateRoot, TINT>, ISAPIActionServiceBase<TAggregateRoot>
        where TAggregateRoot : class, IAction
        where TINT : TAggregateRoot, ICloneable<TINT>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionServiceBase{TAggregateRoot,TINT}"/> class.
        /// </summary>
        /// <param name="cf">
        /// The company file.
        /// </param>
        protected ActionServiceBase(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Performs any necessary processing before being duplicated.
        /// </summary>
        /// <param name="action">The <see cref="IAction"/> about to be duplicated.</param>
        /// <returns>An new aggregate.</returns>
        public TAggregateRoot GetNewItem(TAggregateRoot action)
        {
            // The double cast through IAggregateRoot is there because TINT and TAggregateRoot
            // cannot be converted to each other directly. An action that is not a TINT throws
            // InvalidCastException.
            return (TAggregateRoot)(IAggregateRoot)Repository.GetDuplicateItem((TINT)action);
        }

        /// <summary>
        /// Creates the specified aggregate root using the data in the specified action.
        /// </summary>
        /// <typeparam name="T">The type of the aggregate root being created.</typeparam>
        /// <typeparam name="TService">The type of the service that will insert the aggregate.</typeparam>
        /// <param name="ds">The data session.</param>
        /// <param name="action">The <see cref="IAction"/> to validate.</param>
        /// <param name="dateOccurred">The date the action occurred.</param>
        /// <param name="validationResults">The validation results.</param>
        /// <param name="ignoreWarnings">if set to <c>true</c> ignore warnings.</param>
        /// <returns>
        /// The new aggregate if an aggregate was created; otherwise null.
        /// </returns>
        protected internal T InsertItem<T, TService>(
            IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
            where T : class, IAggregateRoot
            where TService : ISAPIBusinessObjectService<T>
        {
            // CreateEvent may return null, for example when there is nothing to create. The null
            // branch below returns null with no validation results.
            var item = (T)this.CreateEvent(ds, action, dateOccurred);

            if (item != null)
            {
                var service = this.GetService<TService>();

                // When warnings are ignored, the overload without validation output is called, so
                // any warnings raised during insert are not reported back.
                if (ignoreWarnings)
                {
                    // validationResults is always set to an empty sequence rather than null, so
                    // callers can enumerate it without checking for null.
                    validationResults = Enumerable.Empty<IValidationResult>();
                    return service.InsertItem(ds, item, true);
                }

                // Both insert calls pass true as the third argument, so the only difference
                // between the two paths is whether validation results are returned.
                return service.InsertItem(ds, item, true, out validationResults);
            }

            validationResults = Enumerable.Empty<IValidationResult>();
            return null;
        }

        /// <summary>
        /// gets the specific service.
        /// </summary>
        /// <typeparam name="TService">the type of service.</typeparam>
        /// <returns>The specified service.</returns>
        protected internal TService GetService<TService>()
            where TService : IBusinessObjectServiceBase
        {
            // A new service instance is created for the same company file on every call. It is not
            // cached.
            return this.CompanyFile.Application.CreateService<TService>(this.CompanyFile);
        }
    }
}
