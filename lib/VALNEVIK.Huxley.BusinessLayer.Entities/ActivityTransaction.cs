/*
 * Maps an activity transaction: an optional date and its lines, offered as a concrete list for the
 * store and a list typed by the interface for callers.
 */
using VALNEVIK.Huxley.API.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity transaction of the company file.
    /// </summary>
    public class ActivityTransaction : EntityBase, ISAPIActivityTransaction
    {
        public ISAPIActivityTransaction Clone()
        {
            return CloneAs<ISAPIActivityTransaction>();
        }

        public DateTime? ActivityTransactionDate { get; set; }

        /// <summary>
        /// Starts empty, so a new transaction has a list to add lines to.
        /// </summary>
        public List<ActivityTransactionLine> TransactionLines { get; set; } = new List<ActivityTransactionLine>();

        /// <summary>
        /// Built anew over TransactionLines on each read and left out of the mapping.
        /// </summary>
        [NotMapped]
        public IList<IActivityTransactionLine> Lines => new InterfaceList<IActivityTransactionLine, ActivityTransactionLine>(TransactionLines);
    }
}
