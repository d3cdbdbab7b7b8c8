/*
 * Represents one financial line of a purchase event: it carries an account, a local amount, an
 * optional foreign amount, a job, a tax transaction and a description. The local amount is held in
 * a plain decimal field and exposed through a mutable-amount wrapper. The wrapper cannot be
 * serialized, so it is built in the constructor and rebuilt after deserialization. The job is
 * hidden while the line is flagged as inventoried.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    internal class PurchaseEventItemFinancialLine : 
        ITaxableLine, 
        IFinanceLine,
        IDescriptionLine
    {
        #region Private Members

        /// <summary>
        /// Excluded from serialization because it wraps closures; OnDeserialized must rebuild it or
        /// Amount would be null after a round trip.
        /// </summary>
        [NonSerialized]
        private IMutableAmount _amount;
        /// <summary>
        /// Real storage for the amount, and the only part of it that is serialized; reads and
        /// writes through Amount land here.
        /// </summary>
        private decimal _amountValue;
        private int? _jobId;

        #endregion Private Members

        #region Constructor
        public PurchaseEventItemFinancialLine(decimal amount)
        {
            _amountValue = amount;
            // Getter and setter close over this instance's field, so Amount.Value = 5 sets
            // _amountValue to 5.
            _amount = new MutableAmount(
                getter: () => _amountValue,
                setter: v => _amountValue = v);
        }
        #endregion

        #region Serialization Callback

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _amount = new MutableAmount(
                getter: () => _amountValue,
                setter: v => _amountValue = v);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Calls object.Equals, so two lines are equal only when they are the same instance.
        /// </summary>
        public bool Equals(IDomainObject other) => base.Equals((object)other);

        #endregion Public Members

        #region IDescriptionLine members

        public bool IsInvetoried { get; set; }

        public string Description { get; set; }

        #endregion

        #region IFinanceLineBase members

        public int? AccountId { get; set; }

        public IMutableAmount Amount => _amount;

        public decimal? AmountForeign { get; set; }

        public int? JobId 
        { 
            // The stored job id is kept when the line becomes inventoried; it shows again if
            // IsInvetoried is cleared.
            get => IsInvetoried ? null : _jobId; 
            set => _jobId = value; 
        }

        public ITaxTransaction TaxTransaction { get; set; }

        #endregion

        #region Implementation of INotifyObjectPropertyChanged

        public event PropertyChangedEventHandler ObjectPropertyChanged;

        /// <summary>
        /// Raises ObjectPropertyChanged with the given name; the property setters here do not call
        /// it.
        /// </summary>
        internal void InvokePropertyChanged(string propertyName)
            => ObjectPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion
    }
}
