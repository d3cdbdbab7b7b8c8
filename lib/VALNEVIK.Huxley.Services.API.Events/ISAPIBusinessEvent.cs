/*
 * Adds the service-side state shared by all business events.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of every business event.</summary>
    public interface ISAPIBusinessEvent : IBusinessEventBase
    {
        /// <summary>
        /// Stores the id of a linked reversal event, or null when there is none.
        /// </summary>
        int? ReversalBusinessEventId { get; set; }

        /// <summary>
        /// This flag and the next one can both be set by service code.
        /// </summary>
        bool IsFinanciallyEditable { get; set; }

        bool IsFinanciallyDeletable { get; set; }

        /// <summary>
        /// Has no setter, unlike the two flags above.
        /// </summary>
        DateTime FirstLoadedDateOccurred { get; }

        void Reverse();
    }
}
