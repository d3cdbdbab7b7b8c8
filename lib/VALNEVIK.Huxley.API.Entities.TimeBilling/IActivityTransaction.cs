using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity transaction of the company file.
    /// </summary>
    public interface IActivityTransaction : IAggregateRoot
    {
        int Id { get; }

        DateTime? ActivityTransactionDate { get; set; }

        IList<IActivityTransactionLine> Lines { get; }
    }
}
