using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// The other half of ActionServiceBase: what an action makes, its validation for a date, and the schedules
    /// that run the actions of a template. A kind of action overrides what it makes.
    /// </summary>
    public abstract partial class ActionServiceBase<TAggregateRoot, TINT>
    {
        /// <summary>
        /// The transaction that the action makes for the date, not saved yet; null when it makes none.
        /// </summary>
        protected internal virtual IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccurred)
        {
            return null;
        }

        /// <summary>
        /// Validates the action itself; true when no result is an error.
        /// </summary>
        public virtual bool ValidateAction(IDataSession ds, TAggregateRoot action, DateTime dateOccurred, out IEnumerable<IValidationResult> results)
        {
            results = ValidateAggregate(ds, action).ToList();
            return !results.Any(r => r.Severity == Severity.Error);
        }

        /// <summary>
        /// Makes the action's transaction for the date and validates it with the service that would save it;
        /// true when it was made and no result is an error.
        /// </summary>
        protected internal bool Validate<T, TService>(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> results)
            where T : class, IAggregateRoot
            where TService : ISAPIBusinessObjectService<T>
        {
            var item = (T)CreateEvent(ds, action, dateOccurred);
            if (item == null)
            {
                results = Enumerable.Empty<IValidationResult>();
                return false;
            }
            results = GetService<TService>().ValidateAggregate(ds, item).ToList();
            return !results.Any(r => r.Severity == Severity.Error);
        }

        /// <summary>
        /// The ids of the schedules that run an action of this kind made from the template.
        /// </summary>
        public virtual IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            var actionIds = Repository.GetAllItemsE((IUnitOfWork)ds).AsEnumerable()
                .OfType<ICreateFromTemplateAction>()
                .Where(a => a.TemplateId == templateId)
                .Select(a => a.Id)
                .ToList();
            return ((HuxleyDataContext)ds).GetTable<ScheduleAction>()
                .Where(l => actionIds.Contains(l.ActionId))
                .Select(l => l.ScheduleId)
                .Distinct()
                .ToList();
        }
    }
}
