/*
 * Declares the plain schedule service, whose PerformScheduleActions returns null, and the
 * serializable record that schedule services return for each event created from a template. The
 * record keeps its amount in a decimal field and exposes it through a MutableAmount wrapper.
 * Because the wrapper is not serialized, it is rebuilt after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.People.Services;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(IScheduleService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntScheduleService))]
    public class ScheduleService : ScheduleServiceBase<ISchedule, ISAPISchedule>, ISAPIScheduleService
    {
        public ScheduleService(ICompanyFile cf) : base(cf) { }

        #region (I)ScheduleServiceBase<ISchedule>

        /// <summary>
        /// Ignores its arguments and returns null; a caller gets null, not an empty sequence.
        /// </summary>
        public override IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId)
        {
            return null;
        }

        #endregion
    }

    #region EventCreatedFromTemplate
    [Serializable]
    public class EventCreatedFromTemplate : IEventCreatedFromTemplate
    {
        /// <summary>
        /// Leaves _amount unset, so Amount returns null on objects built this way.
        /// </summary>
        public EventCreatedFromTemplate()
        {
        }

        public EventCreatedFromTemplate(ActionTemplateType actionType)
        {
            ActionType = actionType;
            _amountValue = 0m;
            // Reads and writes through Amount land in _amountValue, the field that is serialized.
            _amount = new MutableAmount(() => _amountValue, v => { _amountValue = v; });
        }

        private decimal _amountValue;
        /// <summary>
        /// The wrapper holds delegates and is excluded from serialization; only _amountValue is
        /// stored.
        /// </summary>
        [NonSerialized]
        private IMutableAmount _amount;

        /// <summary>
        /// Once deserialization finishes, recreates the wrapper around the restored _amountValue,
        /// since _amount is not restored.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _amount = new MutableAmount(() => _amountValue, v => { _amountValue = v; });
        }

        public string Memo { get; set; }

        public ActionTemplateType ActionType { get; set; }
        public AlertType Alert { get; set; }
        public DateTime? LastPosted { get; set; }
        public IMutableAmount Amount { get { return _amount; } }
        
        public int EventId { get; set; }

        public bool NotifyUser { get; set; }
        public int NotifyUserId { get; set; }
    }
    #endregion
}
